/*
 * Keeps the GUI's colour settings as static state and hands out each colour according to the
 * selected theme. One RalroroColorStorage in mValues holds the theme name and 24 colours; the
 * static constructor fills it with the Default palette and then swaps in whatever
 * RalroroColorStorage the application settings return. Each public colour property reads through
 * GetRalroroColor, which picks the Default table, the stored colours (Custom) or a fixed
 * black-and-white table, and writes through SetRalroroColor, which updates mValues, notifies
 * listeners and saves. Placeholder colours named after the enum members let other code carry a
 * colour slot that ToRalroroColor resolves against the active theme when called. A storage can
 * also be copied out with Clone, preset from a theme, applied back with Copy, and written to or
 * read from an XML file of ARGB integers.
 */
using System;
using System.Drawing;
using System.Xml;

using ObroTo.Xml;

namespace ObroTo
{
    #region "Ralroro Colors" Class

    /// Class managing color settings for AT1800 GUI.
    ///
    /// How To Use
    /// Just reference RalroroColors class's properties. ex) RalroroColors.Trace
    public sealed class RalroroColors
    {
        #region Constructors

        /// <summary>
        /// The constructor is private and the class declares no instance fields, so every colour
        /// lives in static members; the only instances are the empty objects that Instance hands
        /// out.
        /// </summary>
        private RalroroColors()
        {
        }

        #endregion

        // Static data ////////////////////////////////////////////////////////////////

        #region Ralroro Colors enumeration

        /// The following enumerates essential colors you should have on your GUI.
        /// The enum names are used to build the color names of the static color fields.
        public enum RalroroSystemColors
        {
            /// <summary>
            /// Unknown is the fallback id. ExtractRalroroColorName returns it for names it cannot
            /// split. GetDefaultColor and the theme switches give Color.Empty for it, and
            /// SetRalroroColorNoEvents ignores it.
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// Members after HighlightedTrace count up from 1, so Trace is 2 and StatusBarValue is
            /// 24. Each of the 24 non-Unknown members has a same-named Color field in
            /// RalroroColorStorage and a case in every colour switch here. A new member has to be
            /// added to the storage, the switches, the properties, Clone, PresetThemeColors, Copy
            /// and both XML methods; a switch that lacks it falls to its default branch and yields
            /// Color.Empty or drops the write.
            /// </summary>
            HighlightedTrace = 1,
            Trace,
            Background,
            GraphBackground,
            GridLine,
            ScaleText,
            HighlightedMarker,
            Marker,
            Border,
            MarkerBackColor,
            MarkerForeColor,
            HighlightedMarkerForeColor,
            GridNormalTextForeColor,
            GridValueTextForeColor,
            Trace2,
            Trace3,
            ModeBarBackground,
            ModeBarBorder,
            ParameterBarBackground,
            ParameterBarBorder,
            StatusBarBackground,
            StatusBarBorder,
            StatusBarCaption,
            StatusBarValue
        }

        #endregion

        #region Statics

		/// <summary>
		/// Set default(black/white) ralroro colors by pre-defined value(RalroroColor.<color-key>.ToString())
		/// </summary>
        public static readonly System.Drawing.Color UnknownColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.Unknown.ToString());
        /// <summary>
        /// Renaming an enum member changes the name baked into its placeholder colour. A name that
        /// no longer matches a member cannot be turned back into a colour by ToRalroroColor.
        /// </summary>
        public static readonly System.Drawing.Color HighlightedTraceColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.HighlightedTrace.ToString());
        /// <summary>
        /// Each placeholder, like the two above, is made with Color.FromName from
        /// "RalroroSystemColors." plus the member name, for example "RalroroSystemColors.Trace".
        /// The prefix comes from typeof(...).Name, so it always matches the test in IsRalroroColor,
        /// and ExtractRalroroColorName splits the text at its single dot to get the member back. A
        /// placeholder carries no theme colour of its own; code that draws with one has to pass it
        /// through ToRalroroColor first.
        /// </summary>
        public static readonly System.Drawing.Color TraceColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.Trace.ToString());
        public static readonly System.Drawing.Color BackgroundColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.Background.ToString());
        public static readonly System.Drawing.Color GraphBackgroundColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.GraphBackground.ToString());
        public static readonly System.Drawing.Color GridLineColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.GridLine.ToString());
        public static readonly System.Drawing.Color ScaleTextColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.ScaleText.ToString());
        public static readonly System.Drawing.Color HighlightedMarkerColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.HighlightedMarker.ToString());
        public static readonly System.Drawing.Color MarkerColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.Marker.ToString());
        public static readonly System.Drawing.Color BorderColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.Border.ToString());
        /// <summary>
        /// Some field names differ from the member they encode: MarkerBackgroundColor holds
        /// MarkerBackColor, the fields ending in ForegroundColor hold the matching ForeColor
        /// member, and the two status bar fields hold StatusBarCaption and StatusBarValue.
        /// Resolution uses the encoded member name, never the field name.
        /// </summary>
        public static readonly System.Drawing.Color MarkerBackgroundColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.MarkerBackColor.ToString());
        public static readonly System.Drawing.Color MarkerForegroundColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.MarkerForeColor.ToString());
        public static readonly System.Drawing.Color HighlightedMarkerForegroundColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.HighlightedMarkerForeColor.ToString());
        public static readonly System.Drawing.Color GridNormalTextForegroundColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.GridNormalTextForeColor.ToString());
        public static readonly System.Drawing.Color GridValueTextForegroundColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.GridValueTextForeColor.ToString());
        public static readonly System.Drawing.Color Trace2Color = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.Trace2.ToString());
        public static readonly System.Drawing.Color Trace3Color = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.Trace3.ToString());
        public static readonly System.Drawing.Color ModeBarBackgroundColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.ModeBarBackground.ToString());
        public static readonly System.Drawing.Color ModeBarBorderColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.ModeBarBorder.ToString());
        public static readonly System.Drawing.Color ParameterBarBackgroundColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.ParameterBarBackground.ToString());
        public static readonly System.Drawing.Color ParameterBarBorderColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.ParameterBarBorder.ToString());
        public static readonly System.Drawing.Color StatusBarBackgroundColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.StatusBarBackground.ToString());
        public static readonly System.Drawing.Color StatusBarBorderColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.StatusBarBorder.ToString());
        public static readonly System.Drawing.Color StatusBarCaptionForegroundColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.StatusBarCaption.ToString());
        public static readonly System.Drawing.Color StatusBarValueForegroundColor = System.Drawing.Color.FromName(typeof(RalroroSystemColors).Name + "." + RalroroSystemColors.StatusBarValue.ToString());

		/// <summary>
		/// Storage for the values of a Ralroro color theme
		/// </summary>
        [Serializable()]
        [CompactXmlElement("RalroroColors")]
        public class RalroroColorStorage
        {
            #region Color theme 

            /// <summary>
            /// The loaders and the Theme setter leave only one of the four theme constants here in
            /// mValues, but a storage object built elsewhere can carry any string;
            /// PresetThemeColors writes whatever non-Custom name it is given.
            /// </summary>
            public string Theme;            // Color scheme name

            #endregion
#pragma warning disable
            #region Ralroro colors

            /// <summary>
            /// The colour getters return these fields only under the Custom theme. SetRalroroColor
            /// writes them under any theme, so a colour set while a preset is active is kept here
            /// and appears once Theme becomes Custom.
            /// </summary>
            public Color HighlightedTrace;
            public Color Trace;
            public Color Background;
            public Color GraphBackground;
            public Color GridLine;
            public Color ScaleText;
            public Color HighlightedMarker;
            public Color Marker;
            public Color Border;
            public Color MarkerBackColor;
            public Color MarkerForeColor;
            public Color HighlightedMarkerForeColor;
            public Color GridNormalTextForeColor;
            public Color GridValueTextForeColor;
            public Color Trace2;
            public Color Trace3;
            public Color ModeBarBackground;
            public Color ModeBarBorder;
            public Color ParameterBarBackground;
            public Color ParameterBarBorder;
            public Color StatusBarBackground;
            public Color StatusBarBorder;
            public Color StatusBarCaption;
            public Color StatusBarValue;
            #endregion
#pragma warning restore
        }
        #endregion       


        #region Ralroro Colors members

        /// <summary>
        /// The single shared store behind every property: Theme reads and writes its Theme field
        /// and each colour setter writes its colour field. LoadSavedColors and
        /// LoadSavedColorsFromXML replace the whole object rather than editing its fields.
        /// </summary>
        private static RalroroColorStorage mValues;						// color theme local storage		

        /// <summary>
        /// These four strings are the only names IsValidTheme accepts and the case labels
        /// GetRalroroColor switches on. Matching is exact and case-sensitive, so "default" or
        /// "Black On White" is ignored by the Theme setter and turned into DefaultTheme by the
        /// loaders.
        /// </summary>
        public const string DefaultTheme = "Default";
        public const string BlackOnWhiteTheme = "BlackOnWhite";
        public const string WhiteOnBlackTheme = "WhiteOnBlack";
        public const string CustomTheme = "Custom";


        public static string XMLFilename = System.String.Empty;

        #endregion

        // Static initializer ////////////////////////////////////////////////////////////////
        #region Static Initialization
        static RalroroColors()
        {
            // The runtime runs this once, before the first use of any static member and after the
            // static readonly placeholder fields above have been set. The defaults go in first so
            // that mValues is complete even when no stored settings exist.
            mValues = new RalroroColorStorage();

            // Starting on DefaultTheme means the getters ignore the colour fields below until a
            // stored Custom theme is loaded or Theme is set to Custom.
            mValues.Theme = DefaultTheme;      // default theme
            // Every slot is filled from GetDefaultColor, so with no saved settings a later switch
            // to Custom shows the same colours as Default, for example Yellow for Trace and Black
            // for GraphBackground.
            mValues.HighlightedTrace = GetDefaultColor(RalroroSystemColors.HighlightedTrace);
            mValues.Trace = GetDefaultColor(RalroroSystemColors.Trace);
            mValues.Background = GetDefaultColor(RalroroSystemColors.Background);
            mValues.GraphBackground = GetDefaultColor(RalroroSystemColors.GraphBackground);
            mValues.GridLine = GetDefaultColor(RalroroSystemColors.GridLine);
            mValues.ScaleText = GetDefaultColor(RalroroSystemColors.ScaleText);
            mValues.HighlightedMarker = GetDefaultColor(RalroroSystemColors.HighlightedMarker);
            mValues.Marker = GetDefaultColor(RalroroSystemColors.Marker);
            mValues.Border = GetDefaultColor(RalroroSystemColors.Border);
            mValues.MarkerBackColor = GetDefaultColor(RalroroSystemColors.MarkerBackColor);
            mValues.MarkerForeColor = GetDefaultColor(RalroroSystemColors.MarkerForeColor);
            mValues.HighlightedMarkerForeColor = GetDefaultColor(RalroroSystemColors.HighlightedMarkerForeColor);
            mValues.GridNormalTextForeColor = GetDefaultColor(RalroroSystemColors.GridNormalTextForeColor);
            mValues.GridValueTextForeColor = GetDefaultColor(RalroroSystemColors.GridValueTextForeColor);
            mValues.Trace2 = GetDefaultColor(RalroroSystemColors.Trace2);
            mValues.Trace3 = GetDefaultColor(RalroroSystemColors.Trace3);
            mValues.ModeBarBackground = GetDefaultColor(RalroroSystemColors.ModeBarBackground);
            mValues.ModeBarBorder = GetDefaultColor(RalroroSystemColors.ModeBarBorder);
            mValues.ParameterBarBackground = GetDefaultColor(RalroroSystemColors.ParameterBarBackground);
            mValues.ParameterBarBorder = GetDefaultColor(RalroroSystemColors.ParameterBarBorder);
            mValues.StatusBarBackground = GetDefaultColor(RalroroSystemColors.StatusBarBackground);
            mValues.StatusBarBorder = GetDefaultColor(RalroroSystemColors.StatusBarBorder);
            mValues.StatusBarCaption = GetDefaultColor(RalroroSystemColors.StatusBarCaption);
            mValues.StatusBarValue = GetDefaultColor(RalroroSystemColors.StatusBarValue);

			// Loading has to follow the defaults because LoadSavedColors hands the current mValues
			// to ApplicationSettings.GetObject. No handler can be attached yet, since touching the
			// event runs this constructor first, so nobody is told about the initial load. An
			// exception thrown here reaches callers as a TypeInitializationException and the class
			// cannot be used afterwards.
			LoadSavedColors();
        }
        #endregion
        
        // Static Events ////////////////////////////////////////////////////////////////

        #region Static Events

        /// An event to notify the change of the Ralroro colors.
        /// If you are interested in notifications for color changes then please use this event (listener).
        public static event EventHandler RalroroSystemColorChanged; 

        #endregion

      
        // Static properties ////////////////////////////////////////////////////////////////

        #region Static properties
        #region Theme & constructor

        public static string Theme
        {
            get 
            {
                // Returns the stored name as it is, with no lookup; it is the key GetRalroroColor
                // switches on for every colour read.
                return mValues.Theme;
            }
            set 
            {
                // Unknown names are dropped without an error, so Theme = "BlackWhite" leaves the
                // theme unchanged; only the two loaders rewrite that name.
                if (IsValidTheme(value))
                {
                    // Setting the current theme again neither saves nor raises the event.
                    if (value != mValues.Theme)
                    {
                        // Only the name changes and the stored colours stay, so switching from
                        // Custom to BlackOnWhite and back to Custom shows the same custom colours
                        // as before.
                        mValues.Theme = value;
                        // Here the settings are saved before listeners run, the reverse of
                        // SetRalroroColor, where the event comes first.
                        ApplicationSettings.SetObject(ApplicationSettings.GetTypeXmlNodeName(typeof(RalroroColors)), mValues);
                        OnRalroroSystemColorChanged(System.EventArgs.Empty);
                    }
                }
            }
        }
  
        private static bool IsValidTheme(string themeName)
        {
            // A null name falls to the default branch and is reported invalid like any other
            // unlisted string.
            bool isValid = false;
            switch (themeName)
            {
                case DefaultTheme:
                // CustomTheme counts as valid here even though PresetThemeColors treats it as a
                // theme with no preset colours.
                case CustomTheme:
                case BlackOnWhiteTheme:
                case WhiteOnBlackTheme:
                    isValid = true;
                    break;
                default:
                    break;
            }
            return isValid;
        }


        public static RalroroColors Instance
        {
            get 
            { 
                // Each read builds a new, stateless object, so two reads are never the same
                // reference; all colour data stays in the statics.
                return new RalroroColors(); 
            }
        }

        #endregion

        #region Methods for ATProperty
        /// <summary>
        /// These static properties read through the active theme and write through SetRalroroColor.
        /// Every write that changes a colour raises RalroroSystemColorChanged and saves the
        /// settings.
        /// </summary>
        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Trace color when the trace has the focus.")]
        public static System.Drawing.Color HighlightedTrace
        {
            get 
            {
                // The value depends on Theme: under Default it is the Default palette even if
                // mValues holds another colour, under Custom it is mValues.HighlightedTrace, and
                // under the two presets a fixed black or white.
                return GetRalroroColor(RalroroSystemColors.HighlightedTrace);
            }
            set 
            {
                // Assigning the colour already shown does nothing. Under a preset the comparison
                // is with the preset value, so with BlackOnWhite active and
                // mValues.HighlightedTrace Blue, assigning Color.Black is skipped and the stored
                // Blue stays.
                SetRalroroColor(RalroroSystemColors.HighlightedTrace, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Trace color.")]
        public static System.Drawing.Color Trace
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.Trace);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.Trace, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Color of the display background.")]
        public static System.Drawing.Color Background
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.Background);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.Background, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Color of the chart background.")]
        public static System.Drawing.Color GraphBackground
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.GraphBackground);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.GraphBackground, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Color of the grid lines.")]
        public static System.Drawing.Color GridLine
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.GridLine);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.GridLine, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Color of the chart text.")]
        public static System.Drawing.Color ScaleText
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.ScaleText);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.ScaleText, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Marker color when the marker has the focus.")]
        public static System.Drawing.Color HighlightedMarker
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.HighlightedMarker);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.HighlightedMarker, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Marker color.")]
        public static System.Drawing.Color Marker
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.Marker);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.Marker, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Chart border color.")]
        public static System.Drawing.Color Border
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.Border);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.Border, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Marker background color.")]
        public static System.Drawing.Color MarkerBackColor
        {
            // The placeholder field for this slot is MarkerBackgroundColor, whose encoded name is
            // "RalroroSystemColors.MarkerBackColor".
            get 
            {
                return GetRalroroColor(RalroroSystemColors.MarkerBackColor);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.MarkerBackColor, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Marker foreground color.")]
        public static System.Drawing.Color MarkerForeColor
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.MarkerForeColor);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.MarkerForeColor, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Marker Forecolor when the marker has the focus.")]
        public static System.Drawing.Color HighlightedMarkerForeColor
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.HighlightedMarkerForeColor);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.HighlightedMarkerForeColor, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Forecolor for normal text(not a value text) used on grid.")]
        public static System.Drawing.Color GridValueTextForeColor
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.GridValueTextForeColor);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.GridValueTextForeColor, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Forecolor for value text used on grid.")]
        public static System.Drawing.Color GridNormalTextForeColor
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.GridNormalTextForeColor);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.GridNormalTextForeColor, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Trace 2 color.")]
        public static System.Drawing.Color Trace2
        {
            // Trace2 and Trace3 have slots of their own; under Default they are Cyan and Orange,
            // under BlackOnWhite both Black.
            get 
            {
                return GetRalroroColor(RalroroSystemColors.Trace2);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.Trace2, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Trace 3 color.")]
        public static System.Drawing.Color Trace3
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.Trace3);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.Trace3, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Color of the mode bar background.")]
        public static System.Drawing.Color ModeBarBackground
        {
            // Under Default this is SystemColors.Control, so it follows the system's control
            // colour rather than a fixed value.
            get 
            {
                return GetRalroroColor(RalroroSystemColors.ModeBarBackground);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.ModeBarBackground, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Border color of the mode bar")]
        public static System.Drawing.Color ModeBarBorder
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.ModeBarBorder);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.ModeBarBorder, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Color of the parameter bar background.")]
        public static System.Drawing.Color ParameterBarBackground
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.ParameterBarBackground);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.ParameterBarBackground, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Border color of the parameter bar.")]
        public static System.Drawing.Color ParameterBarBorder
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.ParameterBarBorder);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.ParameterBarBorder, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Color of the status bar background.")]
        public static System.Drawing.Color StatusBarBackground
        {
            // Under Default the status bar is black with a white border, a red caption and white
            // values.
            get 
            {
                return GetRalroroColor(RalroroSystemColors.StatusBarBackground);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.StatusBarBackground, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Border color of the status bar.")]
        public static System.Drawing.Color StatusBarBorder
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.StatusBarBorder);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.StatusBarBorder, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Foreground color of caption text in the status bar.")]
        public static System.Drawing.Color StatusBarCaption
        {
            // The placeholder field for this slot is StatusBarCaptionForegroundColor.
            get 
            {
                return GetRalroroColor(RalroroSystemColors.StatusBarCaption);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.StatusBarCaption, value);
            }
        }

        [System.ComponentModel.Category("Colors"), System.ComponentModel.Description("Foreground color of value text in the status bar.")]
        public static System.Drawing.Color StatusBarValue
        {
            get 
            {
                return GetRalroroColor(RalroroSystemColors.StatusBarValue);
            }
            set 
            {
                SetRalroroColor(RalroroSystemColors.StatusBarValue, value);
            }
        } 
        #endregion  
        #endregion
        // Static methods ////////////////////////////////////////////////////////////////
        #region Static methods

        #region Private color get/set methods
        public static System.Drawing.Color GetRalroroColor(string theme, RalroroColorStorage customTheme, RalroroSystemColors colId)
        {
            // rt stays Color.Empty when theme matches none of the four constants or colId has no
            // case, so callers get Empty rather than an exception.
            System.Drawing.Color rt = Color.Empty;

            switch (theme)
            {
                case DefaultTheme:
                    // The Default branch never touches customTheme and gives the same palette the
                    // static constructor starts from.
                    rt = GetDefaultColor(colId);
                    break;
                case CustomTheme:
            // Only this branch reads customTheme, so it has to be non-null when theme is
            // CustomTheme; every other theme accepts null, which PresetThemeColors relies on.
            switch (colId)
            {
                case RalroroSystemColors.HighlightedTrace:
                    rt = customTheme.HighlightedTrace;
                    break;
                case RalroroSystemColors.Trace:
                    rt = customTheme.Trace;
                    break;
                case RalroroSystemColors.Background:
                    rt = customTheme.Background;
                    break;
                case RalroroSystemColors.GraphBackground:
                    rt = customTheme.GraphBackground;
                    break;
                case RalroroSystemColors.GridLine:
                    rt = customTheme.GridLine;
                    break;
                case RalroroSystemColors.ScaleText:
                    rt = customTheme.ScaleText;
                    break;
                case RalroroSystemColors.HighlightedMarker:
                    rt = customTheme.HighlightedMarker;
                    break;
                case RalroroSystemColors.Marker:
                    rt = customTheme.Marker;
                    break;
                case RalroroSystemColors.Border:
                    rt = customTheme.Border;
                    break;
                case RalroroSystemColors.MarkerBackColor:
                    rt = customTheme.MarkerBackColor;
                    break;
                case RalroroSystemColors.MarkerForeColor:
                    rt = customTheme.MarkerForeColor;
                    break;
                case RalroroSystemColors.HighlightedMarkerForeColor:
                    rt = customTheme.HighlightedMarkerForeColor;
                    break;
                case RalroroSystemColors.GridNormalTextForeColor:
                    rt = customTheme.GridNormalTextForeColor;
                    break;
                case RalroroSystemColors.GridValueTextForeColor:
                    rt = customTheme.GridValueTextForeColor;
                    break;
                case RalroroSystemColors.Trace2:
                    rt = customTheme.Trace2;
                    break;
                case RalroroSystemColors.Trace3:
                    rt = customTheme.Trace3;
                    break;
                case RalroroSystemColors.ModeBarBackground:
                    rt = customTheme.ModeBarBackground;
                    break;
                case RalroroSystemColors.ModeBarBorder:
                    rt = customTheme.ModeBarBorder;
                    break;
                case RalroroSystemColors.ParameterBarBackground:
                    rt = customTheme.ParameterBarBackground;
                    break;
                case RalroroSystemColors.ParameterBarBorder:
                    rt = customTheme.ParameterBarBorder;
                    break;
                case RalroroSystemColors.StatusBarBackground:
                    rt = customTheme.StatusBarBackground;
                    break;
                case RalroroSystemColors.StatusBarBorder:
                    rt = customTheme.StatusBarBorder;
                    break;
                case RalroroSystemColors.StatusBarCaption:
                    rt = customTheme.StatusBarCaption;
                    break;
                case RalroroSystemColors.StatusBarValue:
                    rt = customTheme.StatusBarValue;
                    break;
                default:
                    break;
            }
                    break;
                // White goes to the five background slots, MarkerBackColor and
                // HighlightedMarkerForeColor; every other slot is black. Example:
                // GetRalroroColor(BlackOnWhiteTheme, null, RalroroSystemColors.ModeBarBackground)
                // gives Color.White.
                case BlackOnWhiteTheme:
                    switch (colId)
                    {
                        case RalroroSystemColors.HighlightedTrace:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.Trace:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.Background:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.GraphBackground:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.GridLine:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.ScaleText:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.HighlightedMarker:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.Marker:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.Border:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.MarkerBackColor:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.MarkerForeColor:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.HighlightedMarkerForeColor:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.GridNormalTextForeColor:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.GridValueTextForeColor:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.Trace2:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.Trace3:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.ModeBarBackground:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.ModeBarBorder:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.ParameterBarBackground:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.ParameterBarBorder:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.StatusBarBackground:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.StatusBarBorder:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.StatusBarCaption:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.StatusBarValue:
                            rt = Color.Black;
                            break;
                        default:
                            break;
                    }
                    break;
                // Checked case by case, this table is the exact inverse of BlackOnWhite: each slot
                // that is black there is white here and the other way round, so ModeBarBackground
                // gives Color.Black.
                case WhiteOnBlackTheme:
                    switch (colId)
                    {
                        case RalroroSystemColors.HighlightedTrace:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.Trace:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.Background:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.GraphBackground:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.GridLine:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.ScaleText:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.HighlightedMarker:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.Marker:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.Border:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.MarkerBackColor:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.MarkerForeColor:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.HighlightedMarkerForeColor:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.GridNormalTextForeColor:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.GridValueTextForeColor:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.Trace2:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.Trace3:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.ModeBarBackground:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.ModeBarBorder:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.ParameterBarBackground:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.ParameterBarBorder:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.StatusBarBackground:
                            rt = Color.Black;
                            break;
                        case RalroroSystemColors.StatusBarBorder:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.StatusBarCaption:
                            rt = Color.White;
                            break;
                        case RalroroSystemColors.StatusBarValue:
                            rt = Color.White;
                            break;
                        default:
                            break;
                    }
                    break;

                // Any other theme string ends here and the method returns Color.Empty.
                default:
                    break;
            }
            return rt;
        }

        private static System.Drawing.Color GetRalroroColor(RalroroSystemColors colId)
        {
            // Uses the Theme property and the shared mValues, so the answer follows the active
            // theme at the moment of the call.
            return RalroroColors.GetRalroroColor(RalroroColors.Theme, mValues, colId);
        }

        private static void SetRalroroColor(RalroroSystemColors colId, System.Drawing.Color color)
        {
            // The comparison is with the themed value, not the stored field. Example under
            // Default: setting Trace to Color.Yellow matches GetDefaultColor(Trace) and does
            // nothing; setting it to Color.Blue writes mValues.Trace, raises the event and saves,
            // yet Trace still reads Yellow until Theme becomes Custom.
            if(GetRalroroColor(colId) != color)
            {
                // The field is written before the event, so under Custom a handler reading the
                // property sees the new colour. The save runs only after every handler returns; a
                // handler that throws stops the save while the field keeps the new value.
                SetRalroroColorNoEvents(colId, color);
                OnRalroroSystemColorChanged(System.EventArgs.Empty);
                ApplicationSettings.SetObject(ApplicationSettings.GetTypeXmlNodeName(typeof(RalroroColors)), mValues);
            }
        }

        private static void SetRalroroColorNoEvents(RalroroSystemColors colId, System.Drawing.Color color)
        {
            // Writes the field whatever theme is active; the only caller, SetRalroroColor,
            // supplies the event and the save.
            switch (colId)
            {
                case RalroroSystemColors.HighlightedTrace:
                    mValues.HighlightedTrace = color;
                    break;
                case RalroroSystemColors.Trace:
                    mValues.Trace = color;
                    break;
                case RalroroSystemColors.Background:
                    mValues.Background = color;
                    break;
                case RalroroSystemColors.GraphBackground:
                    mValues.GraphBackground = color;
                    break;
                case RalroroSystemColors.GridLine:
                    mValues.GridLine = color;
                    break;
                case RalroroSystemColors.ScaleText:
                    mValues.ScaleText = color;
                    break;
                case RalroroSystemColors.HighlightedMarker:
                    mValues.HighlightedMarker = color;
                    break;
                case RalroroSystemColors.Marker:
                    mValues.Marker = color;
                    break;
                case RalroroSystemColors.Border:
                    mValues.Border = color;
                    break;
                case RalroroSystemColors.MarkerBackColor:
                    mValues.MarkerBackColor = color;
                    break;
                case RalroroSystemColors.MarkerForeColor:
                    mValues.MarkerForeColor = color;
                    break;
                case RalroroSystemColors.HighlightedMarkerForeColor:
                    mValues.HighlightedMarkerForeColor = color;
                    break;
                case RalroroSystemColors.GridNormalTextForeColor:
                    mValues.GridNormalTextForeColor = color;
                    break;
                case RalroroSystemColors.GridValueTextForeColor:
                    mValues.GridValueTextForeColor = color;
                    break;
                case RalroroSystemColors.Trace2:
                    mValues.Trace2 = color;
                    break;
                case RalroroSystemColors.Trace3:
                    mValues.Trace3 = color;
                    break;
                case RalroroSystemColors.ModeBarBackground:
                    mValues.ModeBarBackground = color;
                    break;
                case RalroroSystemColors.ModeBarBorder:
                    mValues.ModeBarBorder = color;
                    break;
                case RalroroSystemColors.ParameterBarBackground:
                    mValues.ParameterBarBackground = color;
                    break;
                case RalroroSystemColors.ParameterBarBorder:
                    mValues.ParameterBarBorder = color;
                    break;
                case RalroroSystemColors.StatusBarBackground:
                    mValues.StatusBarBackground = color;
                    break;
                case RalroroSystemColors.StatusBarBorder:
                    mValues.StatusBarBorder = color;
                    break;
                case RalroroSystemColors.StatusBarCaption:
                    mValues.StatusBarCaption = color;
                    break;
                case RalroroSystemColors.StatusBarValue:
                    mValues.StatusBarValue = color;
                    break;
                default:
                    break;
            }
        }
        #endregion
        
        #region Static color functions (generic)

		/// <summary>
		/// Determine whether a color is belong to a set of defined color name(ralroro)
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
        public static bool IsRalroroColor(System.Drawing.Color color)
        {
            bool rt = false;
            // This is a prefix test on the colour's Name. Any colour whose name starts with
            // "RalroroSystemColors", including one that is not one of the static fields, passes.
            rt = color.Name.StartsWith(typeof(RalroroSystemColors).Name);
            return rt;
        }

        #region Converting functions
        /// <summary>
        /// Real colours come back unchanged. A placeholder is resolved to the active theme's
        /// colour. Example: the placeholder named "RalroroSystemColors.Marker" under the Default
        /// theme gives Color.Red.
        /// </summary>
        public static System.Drawing.Color ToRalroroColor(System.Drawing.Color color)
        {
            // rt starts as the input, so any colour that fails the prefix test, such as Color.Red
            // whose Name is "Red", comes back unchanged.
            System.Drawing.Color rt = color;
            if (IsRalroroColor(color))
            {
                // The member name goes through EnumUtil.Parse and is then looked up under the
                // active theme. The result is a plain colour fixed at this moment; to follow a
                // later theme or colour change the placeholder has to be resolved again, for
                // instance in a RalroroSystemColorChanged handler.
                string id = ExtractRalroroColorName(color);
                rt = RalroroColors.GetRalroroColor((RalroroColors.RalroroSystemColors)EnumUtil.Parse(typeof(RalroroColors.RalroroSystemColors), id));
            }
            return rt;
        }

        private static string ExtractRalroroColorName(System.Drawing.Color color)
        {
            // Starting from "Unknown" means a name that cannot be split still yields a member
            // name.
            string id = RalroroSystemColors.Unknown.ToString();
            if (RalroroColors.IsRalroroColor(color))
            {
                // Example: "RalroroSystemColors.Trace2" splits into two parts and gives "Trace2";
                // "RalroroSystemColors" alone gives one part and "RalroroSystemColorsX.A.B" gives
                // three, so both keep "Unknown".
                string[] idArr = color.Name.Split('.');
                if (2 == idArr.Length)
                {
                    id = idArr[1];
                }
            }
            return id;
        }
        #endregion

        #endregion

        #region Static color functions(specific)

		/// <summary>
		/// Define default colors
		/// </summary>
		/// <param name="colId"></param>
		/// <returns></returns>
        private static System.Drawing.Color GetDefaultColor(RalroroSystemColors colId)
        {
            // This is the Default palette. The static constructor, the Default branch of
            // GetRalroroColor, RestoreSystemDefaults and LoadSavedColorsFromXML, which passes
            // these values as each colour's third argument, all draw on it. Example: Trace gives
            // Color.Yellow and GraphBackground Color.Black.
            System.Drawing.Color rt = Color.Empty;
            switch (colId)
            {
                case RalroroSystemColors.HighlightedTrace:
                    rt = Color.Orange;
                    break;
                case RalroroSystemColors.Trace:
                    rt = Color.Yellow;
                    break;
                case RalroroSystemColors.Background:
                    rt = Color.DarkBlue;
                    break;
                case RalroroSystemColors.GraphBackground:
                    rt = Color.Black;
                    break;
                case RalroroSystemColors.GridLine:
                    rt = Color.Green;
                    break;
                case RalroroSystemColors.ScaleText:
                    rt = Color.Cyan;
                    break;
                case RalroroSystemColors.HighlightedMarker:
                    rt = Color.DarkGoldenrod;
                    break;
                case RalroroSystemColors.Marker:
                    rt = Color.Red;
                    break;
                case RalroroSystemColors.Border:
                    rt = Color.Green;
                    break;
                case RalroroSystemColors.MarkerBackColor:
                    rt = Color.Black;
                    break;
                case RalroroSystemColors.MarkerForeColor:
                    rt = Color.White;
                    break;
                case RalroroSystemColors.HighlightedMarkerForeColor:
                    rt = Color.White;
                    break;
                case RalroroSystemColors.GridNormalTextForeColor:
                    rt = Color.Orange;
                    break;
                case RalroroSystemColors.GridValueTextForeColor:
                    rt = Color.White;
                    break;
                case RalroroSystemColors.Trace2:
                    rt = Color.Cyan;
                    break;
                case RalroroSystemColors.Trace3:
                    rt = Color.Orange;
                    break;
                case RalroroSystemColors.ModeBarBackground:
                    // The four mode and parameter bar slots use SystemColors, whose values follow
                    // the system's appearance settings, so the Default palette is not fixed for
                    // them; SaveColorToXML stores whatever ARGB they have when it runs.
                    rt = SystemColors.Control;
                    break;
                case RalroroSystemColors.ModeBarBorder:
                    rt = SystemColors.ControlDarkDark;
                    break;
                case RalroroSystemColors.ParameterBarBackground:
                    rt = SystemColors.Control;
                    break;
                case RalroroSystemColors.ParameterBarBorder:
                    rt = SystemColors.ControlDarkDark;
                    break;
                case RalroroSystemColors.StatusBarBackground:
                    rt = Color.Black;
                    break;
                case RalroroSystemColors.StatusBarBorder:
                    rt = Color.White;
                    break;
                case RalroroSystemColors.StatusBarCaption:
                    rt = Color.Red;
                    break;
                case RalroroSystemColors.StatusBarValue:
                    rt = Color.White;
                    break;
                default:
                    break;
            }
            return rt;
        }

        #endregion

        /// <summary>
        /// Reads the stored theme and colours from the application settings into mValues. Returns
        /// true only when a stored RalroroColorStorage was found. The theme-name fix-ups below run
        /// in either case. No change event is raised.
        /// </summary>
        public static bool LoadSavedColors()
        {
            bool bRet = false;
		
    		// The current mValues, filled with defaults by the static constructor, is passed in
    		// along with the node name. The result replaces mValues only if it is a
    		// RalroroColorStorage. Otherwise the defaults stay in place and the method returns
    		// false.
    		System.Object obj = ApplicationSettings.GetObject(mValues, ApplicationSettings.GetTypeXmlNodeName(typeof(RalroroColors)));
            if( (null != obj) && (obj is RalroroColorStorage) )
            {
                mValues = (RalroroColorStorage) (obj);
			
                bRet = true;
            }

            // A stored "BlackWhite" is rewritten to BlackOnWhiteTheme before the validity check,
            // which would otherwise reject it and fall back to Default.
            if(mValues.Theme == "BlackWhite") {
                mValues.Theme = BlackOnWhiteTheme;
            }
            // Any other unrecognised name, including null or an empty string, becomes
            // DefaultTheme, so the getters return the Default palette and the loaded colour fields
            // stay unused until Theme is set to Custom.
            if (!IsValidTheme(mValues.Theme))
            {
                mValues.Theme = DefaultTheme;
            }
			
            return bRet;
        }

        /// <summary>
        /// Calls SetRalroroColor once per enum member, including Unknown, which has no effect.
        /// Every changed colour raises its own event and its own settings save. Under a preset
        /// theme a colour matching the preset is skipped, so its stored value is kept.
        /// </summary>
        public static void RestoreSystemDefaults()
        {
            // Theme is not changed. Under the Default theme each themed value already equals
            // GetDefaultColor, so nothing is written and no event fires; under Custom each stored
            // field that differs is reset, up to 24 events and 24 saves.
            System.Array arrColorId =  EnumUtil.GetValues(typeof(RalroroSystemColors));
            foreach (RalroroSystemColors colId in arrColorId)
            {
                SetRalroroColor(colId, GetDefaultColor(colId));
            }
        }

        /// <summary>
        /// Raises the RalroroSystemColorChanged event
        /// </summary>
        /// <param name="e"></param>
        private static void OnRalroroSystemColorChanged(System.EventArgs e)
        {
            if(null != RalroroSystemColorChanged)
            {
                // Handlers receive null as the sender, since the event is static, and every caller
                // here passes EventArgs.Empty.
                RalroroSystemColorChanged(null, e);
            }
        }

        /// <summary>
        /// DeepCopy members in ColorTheme Structure.
        /// </summary>
		/// <returns></returns>
        public static RalroroColorStorage Clone()
        {
            // The colours are read through the public properties, so the copy holds themed values,
            // not the raw mValues fields, while Theme is copied as the name. Example: under
            // WhiteOnBlack all four trace slots in the copy are Color.White whatever mValues.Trace
            // holds; only under Custom does the copy match the stored colours.
            RalroroColorStorage r = new RalroroColorStorage();
            r.Theme = Theme;
            r.HighlightedTrace = HighlightedTrace;
            r.Trace = Trace;
            r.Background = Background;
	        r.GraphBackground = GraphBackground;
	        r.GridLine = GridLine;
	        r.ScaleText = ScaleText;
	        r.HighlightedMarker = HighlightedMarker;
	        r.Marker = Marker;
	        r.Border = Border;
	        r.MarkerBackColor = MarkerBackColor;
	        r.MarkerForeColor = MarkerForeColor;
	        r.HighlightedMarkerForeColor = HighlightedMarkerForeColor;
	        r.GridNormalTextForeColor = GridNormalTextForeColor;
	        r.GridValueTextForeColor = GridValueTextForeColor;
	        r.Trace2 = Trace2;
	        r.Trace3 = Trace3;
	        r.ModeBarBackground = ModeBarBackground;
	        r.ModeBarBorder = ModeBarBorder;
	        r.ParameterBarBackground = ParameterBarBackground;
	        r.ParameterBarBorder = ParameterBarBorder;
	        r.StatusBarBackground = StatusBarBackground;
	        r.StatusBarBorder = StatusBarBorder;
	        r.StatusBarCaption = StatusBarCaption;
	        r.StatusBarValue = StatusBarValue;
            // Each call returns a new object, so editing it changes nothing until it is applied
            // with Copy.
            return r;
        }

		/// <summary>
		/// Preset of Ralroro colors.
		/// Copy from special theme, eg, BlackOnWhite, WhiteOnBlack and default.
		/// Does nothing for the custom theme.
		/// </summary>
		/// <param name="sCSReset">[out]</param>
        public static void PresetThemeColors(ref RalroroColorStorage sCSReset, String theme)
        {
            // CustomTheme leaves sCSReset untouched. Any other name is written into Theme and
            // every slot is filled from GetRalroroColor with a null custom storage, so an
            // unrecognised name fills all slots with Color.Empty.
            if (theme != CustomTheme)
            {
                // The ref parameter is never reassigned; the caller's object is changed in place,
                // so it has to be non-null unless theme is Custom.
                sCSReset.Theme = theme;
                // Each slot asks GetRalroroColor for the named theme, so Default yields the
                // GetDefaultColor values and the presets their fixed black or white.
                sCSReset.HighlightedTrace = GetRalroroColor(theme, null, RalroroSystemColors.HighlightedTrace);
                sCSReset.Trace = GetRalroroColor(theme, null, RalroroSystemColors.Trace);
                sCSReset.Background = GetRalroroColor(theme, null, RalroroSystemColors.Background);
                sCSReset.GraphBackground = GetRalroroColor(theme, null, RalroroSystemColors.GraphBackground);
                sCSReset.GridLine = GetRalroroColor(theme, null, RalroroSystemColors.GridLine);
                sCSReset.ScaleText = GetRalroroColor(theme, null, RalroroSystemColors.ScaleText);
                sCSReset.HighlightedMarker = GetRalroroColor(theme, null, RalroroSystemColors.HighlightedMarker);
                sCSReset.Marker = GetRalroroColor(theme, null, RalroroSystemColors.Marker);
                sCSReset.Border = GetRalroroColor(theme, null, RalroroSystemColors.Border);
                sCSReset.MarkerBackColor = GetRalroroColor(theme, null, RalroroSystemColors.MarkerBackColor);
                sCSReset.MarkerForeColor = GetRalroroColor(theme, null, RalroroSystemColors.MarkerForeColor);
                sCSReset.HighlightedMarkerForeColor = GetRalroroColor(theme, null, RalroroSystemColors.HighlightedMarkerForeColor);
                sCSReset.GridNormalTextForeColor = GetRalroroColor(theme, null, RalroroSystemColors.GridNormalTextForeColor);
                sCSReset.GridValueTextForeColor = GetRalroroColor(theme, null, RalroroSystemColors.GridValueTextForeColor);
                sCSReset.Trace2 = GetRalroroColor(theme, null, RalroroSystemColors.Trace2);
                sCSReset.Trace3 = GetRalroroColor(theme, null, RalroroSystemColors.Trace3);
                sCSReset.ModeBarBackground = GetRalroroColor(theme, null, RalroroSystemColors.ModeBarBackground);
                sCSReset.ModeBarBorder = GetRalroroColor(theme, null, RalroroSystemColors.ModeBarBorder);
                sCSReset.ParameterBarBackground = GetRalroroColor(theme, null, RalroroSystemColors.ParameterBarBackground);
                sCSReset.ParameterBarBorder = GetRalroroColor(theme, null, RalroroSystemColors.ParameterBarBorder);
                sCSReset.StatusBarBackground = GetRalroroColor(theme, null, RalroroSystemColors.StatusBarBackground);
                sCSReset.StatusBarBorder = GetRalroroColor(theme, null, RalroroSystemColors.StatusBarBorder);
                sCSReset.StatusBarCaption = GetRalroroColor(theme, null, RalroroSystemColors.StatusBarCaption);
                sCSReset.StatusBarValue = GetRalroroColor(theme, null, RalroroSystemColors.StatusBarValue);
            }
        }

		/// <summary>
		/// Copy values from RalroroColorStorage[input] to RalroroColors[output]
		/// </summary>
		/// <param name="sCSSource">Source type of RalroroColorStorage</param>
		/// <returns></returns>
        public static bool Copy(RalroroColorStorage sCSSource)
        {
            bool ret=true;
            // Theme is set first and outside any try, so each colour below is compared with the
            // new theme's values; an invalid source Theme is ignored by the setter, and a null
            // sCSSource throws here to the caller. Example: with Theme Default and a source
            // holding Custom and Trace Blue, Theme becomes Custom, then Trace is compared with
            // mValues.Trace and written only if it differs.
            Theme = sCSSource.Theme;
            // Each assignment runs through its property setter in its own try, so one failure, for
            // example from an event handler or the settings save, marks the result false without
            // stopping the remaining slots.
            try { HighlightedTrace = sCSSource.HighlightedTrace; }
            catch { ret = false; }
            try { Trace = sCSSource.Trace; }
            catch { ret = false; }
            try { Background = sCSSource.Background; }
            catch { ret = false; }
	        try { GraphBackground  = sCSSource.GraphBackground;}
            catch { ret = false; }
	        try { GridLine  = sCSSource.GridLine;}
            catch { ret = false; }
	        try { ScaleText  = sCSSource.ScaleText;}
            catch { ret = false; }
	        try { HighlightedMarker  = sCSSource.HighlightedMarker;}
            catch { ret = false; }
	        try { Marker  = sCSSource.Marker;}
            catch { ret = false; }
	        try { Border  = sCSSource.Border;}
            catch { ret = false; }
	        try { MarkerBackColor  = sCSSource.MarkerBackColor;}
            catch { ret = false; }
	        try { MarkerForeColor  = sCSSource.MarkerForeColor;}
            catch { ret = false; }
	        try { HighlightedMarkerForeColor  = sCSSource.HighlightedMarkerForeColor;}
            catch { ret = false; }
	        try { GridNormalTextForeColor  = sCSSource.GridNormalTextForeColor;}
            catch { ret = false; }
	        try { GridValueTextForeColor  = sCSSource.GridValueTextForeColor;}
            catch { ret = false; }
	        try { Trace2  = sCSSource.Trace2;}
            catch { ret = false; }
	        try { Trace3  = sCSSource.Trace3;}
            catch { ret = false; }
	        try { ModeBarBackground  = sCSSource.ModeBarBackground;}
            catch { ret = false; }
	        try { ModeBarBorder  = sCSSource.ModeBarBorder;}
            catch { ret = false; }
	        try { ParameterBarBackground  = sCSSource.ParameterBarBackground;}
            catch { ret = false; }
	        try { ParameterBarBorder  = sCSSource.ParameterBarBorder;}
            catch { ret = false; }
	        try { StatusBarBackground  = sCSSource.StatusBarBackground;}
            catch { ret = false; }
	        try { StatusBarBorder  = sCSSource.StatusBarBorder;}
            catch { ret = false; }
	        try { StatusBarCaption  = sCSSource.StatusBarCaption;}
            catch { ret = false; }
	        try { StatusBarValue  = sCSSource.StatusBarValue;}
            catch { ret = false; }

            // true means no setter threw; it does not mean every colour was written, since slots
            // already equal to the themed value are skipped.
            return ret;
        }

		/// <summary>
		/// Save colors to a xml filename
		/// </summary>
		/// <param name="filename"></param>
        public static bool SaveColorToXML(string filename, RalroroColorStorage scs)
        {
            bool rt;
            try
            {
                // The using block disposes the writer even when a write throws, and the outer
                // catch turns any exception, including one from a null scs, into false.
                using (DalraNixWriter w = new DalraNixWriter(filename))
                {
                    // The element names written below must stay equal to the names
                    // LoadSavedColorsFromXML asks for, since the two methods pair each value with
                    // its slot only by name.
                    w.OpenTag("RalroroDocument", true, new DalraNixAttribute("DocType", "AT1800Colors"), new DalraNixAttribute("DocVersion", "1"));
                    // Theme is written as text and each colour as its ToArgb integer, which keeps
                    // the value but drops the colour's name.
                    w.WriteNode("Theme", scs.Theme);
                    w.WriteNode("HighlightedTrace", scs.HighlightedTrace.ToArgb());
                    w.WriteNode("Trace", scs.Trace.ToArgb());
                    w.WriteNode("Background", scs.Background.ToArgb());
                    w.WriteNode("GraphBackground", scs.GraphBackground.ToArgb());
                    w.WriteNode("GridLine", scs.GridLine.ToArgb());
                    w.WriteNode("ScaleText", scs.ScaleText.ToArgb());
                    w.WriteNode("HighlightedMarker", scs.HighlightedMarker.ToArgb());
                    w.WriteNode("Marker", scs.Marker.ToArgb());
                    w.WriteNode("Border", scs.Border.ToArgb());
                    w.WriteNode("MarkerBackColor", scs.MarkerBackColor.ToArgb());
                    w.WriteNode("MarkerForeColor", scs.MarkerForeColor.ToArgb());
                    w.WriteNode("HighlightedMarkerForeColor", scs.HighlightedMarkerForeColor.ToArgb());
                    w.WriteNode("GridNormalTextForeColor", scs.GridNormalTextForeColor.ToArgb());
                    w.WriteNode("GridValueTextForeColor", scs.GridValueTextForeColor.ToArgb());
                    w.WriteNode("Trace2", scs.Trace2.ToArgb());
                    w.WriteNode("Trace3", scs.Trace3.ToArgb());
                    w.WriteNode("ModeBarBackground", scs.ModeBarBackground.ToArgb());
                    w.WriteNode("ModeBarBorder", scs.ModeBarBorder.ToArgb());
                    w.WriteNode("ParameterBarBackground", scs.ParameterBarBackground.ToArgb());
                    w.WriteNode("ParameterBarBorder", scs.ParameterBarBorder.ToArgb());
                    w.WriteNode("StatusBarBackground", scs.StatusBarBackground.ToArgb());
                    w.WriteNode("StatusBarBorder", scs.StatusBarBorder.ToArgb());
                    w.WriteNode("StatusBarCaption", scs.StatusBarCaption.ToArgb());
                    w.WriteNode("StatusBarValue", scs.StatusBarValue.ToArgb());

                    w.CloseTag();
                }
                rt = true;
            }
            catch
            {
                rt = false;
            }
            return rt;
        }
		/// <summary>
		/// Load Ralroro colors from a xml
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
        public static bool LoadSavedColorsFromXML(string filename)
        {
            try
            {
                // The file is read into a fresh storage object and mValues is swapped only after
                // every slot has been read, so an exception part way leaves the current colours as
                // they were.
                RalroroColorStorage scs = new RalroroColorStorage();
                XmlDocument xd = new System.Xml.XmlDocument();
                // With XmlResolver set to null the document does not fetch external DTDs or
                // entities while loading.
                xd.XmlResolver = null;
                // A missing file or malformed XML throws here and the catch below returns false.
                xd.Load(filename);

                XmlNode docRoot = xd.DocumentElement;
                // The theme is read as text with DefaultTheme as the third argument; each colour
                // is read as an integer with the Default palette's ARGB as the third argument and
                // turned back into a Color.
                scs.Theme = DalraNixUtil.GetNodePropertyString(docRoot, "Theme", DefaultTheme);
                // Color.FromArgb turns the stored integer back into an unnamed colour. Compared
                // with a named colour of the same value, such as Color.Red, it counts as different
                // in SetRalroroColor.
                scs.HighlightedTrace = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "HighlightedTrace", GetDefaultColor(RalroroSystemColors.HighlightedTrace).ToArgb()));
                scs.Trace = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "Trace", GetDefaultColor(RalroroSystemColors.Trace).ToArgb()));
                scs.Background = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "Background", GetDefaultColor(RalroroSystemColors.Background).ToArgb()));
                scs.GraphBackground = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "GraphBackground", GetDefaultColor(RalroroSystemColors.GraphBackground).ToArgb()));
                scs.GridLine = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "GridLine", GetDefaultColor(RalroroSystemColors.GridLine).ToArgb()));
                scs.ScaleText = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "ScaleText", GetDefaultColor(RalroroSystemColors.ScaleText).ToArgb()));
                scs.HighlightedMarker = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "HighlightedMarker", GetDefaultColor(RalroroSystemColors.HighlightedMarker).ToArgb()));
                scs.Marker = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "Marker", GetDefaultColor(RalroroSystemColors.Marker).ToArgb()));
                scs.Border = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "Border", GetDefaultColor(RalroroSystemColors.Border).ToArgb()));
                scs.MarkerBackColor = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "MarkerBackColor", GetDefaultColor(RalroroSystemColors.MarkerBackColor).ToArgb()));
                scs.MarkerForeColor = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "MarkerForeColor", GetDefaultColor(RalroroSystemColors.MarkerForeColor).ToArgb()));
                scs.HighlightedMarkerForeColor = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "HighlightedMarkerForeColor", GetDefaultColor(RalroroSystemColors.HighlightedMarkerForeColor).ToArgb()));
                scs.GridNormalTextForeColor = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "GridNormalTextForeColor", GetDefaultColor(RalroroSystemColors.GridNormalTextForeColor).ToArgb()));
                scs.GridValueTextForeColor = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "GridValueTextForeColor", GetDefaultColor(RalroroSystemColors.GridValueTextForeColor).ToArgb()));
                scs.Trace2 = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "Trace2", GetDefaultColor(RalroroSystemColors.Trace2).ToArgb()));
                scs.Trace3 = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "Trace3", GetDefaultColor(RalroroSystemColors.Trace3).ToArgb()));
                scs.ModeBarBackground = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "ModeBarBackground", GetDefaultColor(RalroroSystemColors.ModeBarBackground).ToArgb()));
                scs.ModeBarBorder = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "ModeBarBorder", GetDefaultColor(RalroroSystemColors.ModeBarBorder).ToArgb()));
                scs.ParameterBarBackground = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "ParameterBarBackground", GetDefaultColor(RalroroSystemColors.ParameterBarBackground).ToArgb()));
                scs.ParameterBarBorder = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "ParameterBarBorder", GetDefaultColor(RalroroSystemColors.ParameterBarBorder).ToArgb()));
                scs.StatusBarBackground = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "StatusBarBackground", GetDefaultColor(RalroroSystemColors.StatusBarBackground).ToArgb()));
                scs.StatusBarBorder = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "StatusBarBorder", GetDefaultColor(RalroroSystemColors.StatusBarBorder).ToArgb()));
                scs.StatusBarCaption = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "StatusBarCaption", GetDefaultColor(RalroroSystemColors.StatusBarCaption).ToArgb()));
                scs.StatusBarValue = Color.FromArgb(DalraNixUtil.GetNodePropertyInt(docRoot, "StatusBarValue", GetDefaultColor(RalroroSystemColors.StatusBarValue).ToArgb()));

                // This swap replaces the object the Theme setter and the colour setters write to;
                // before it, nothing in the class has changed.
                mValues = scs;
                
                // The same theme-name checks as LoadSavedColors, so a file carrying "BlackWhite"
                // opens as BlackOnWhite and any other unknown theme opens as Default.
                if(mValues.Theme == "BlackWhite") {
                    mValues.Theme = BlackOnWhiteTheme;
                }
                if (!IsValidTheme(mValues.Theme))
                {
                    mValues.Theme = DefaultTheme;
                }
                // No event is raised and nothing is saved to the application settings here, so
                // listeners are not told and the settings keep the earlier values until a later
                // setter or Theme change saves mValues.
                return true;
            }
            catch
            {
                // Every failure, from the file, the XML or a conversion, ends here with mValues
                // unchanged.
                return false;
            }
        }
        #endregion
    }

    #endregion
}

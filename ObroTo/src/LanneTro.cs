/*
 * Static pass-throughs to System.Diagnostics.Trace, so output reaches whatever listeners Trace
 * has. The overloads that take a category hand it to Trace, which writes it ahead of the message.
 */
namespace ObroTo
{
	using System.Diagnostics;

	/// <summary>
	/// Summary description for LanneTro.
	/// </summary>
	public class LanneTro
	{
		/// <summary>
		/// Construction is never needed, because every member is static and only forwards its
		/// arguments.
		/// </summary>
		public LanneTro()
		{
		}

		#region Static Methods

		public static void WriteLine (object obj)
		{
			Trace.WriteLine (obj);
		} // WriteLine()

		public static void WriteLine (object obj, string category)
		{
			Trace.WriteLine (obj, category);
		} // WriteLine - Category

		public static void WriteLine ( string text)
		{
			Trace.WriteLine (text);
		} // WriteLine()

		public static void WriteLine (string text, string category)
		{
			Trace.WriteLine (text, category);
		} // WriteLine() - category

		public static void Write ( object obj)
		{
			Trace.Write (obj);
		} // Write()

		public static void Write ( object obj, string category)
		{
			Trace.Write (obj, category);
		} // Write() category

		public static void Write ( string text)
		{
			Trace.Write (text);
		} // Write()

		public static void Write ( string text, string category)
		{
			Trace.Write (text, category);
		} // Write() - text

		#endregion
	}
}

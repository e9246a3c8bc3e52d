namespace ObroTo.Xml
{
	/// <summary>
	/// this class is used to store a XML attribute (Mainly used by DalraNixWriter
	/// </summary>
	public class DalraNixAttribute
	{

		protected string mName = "";
		protected string mValue = "";
		public DalraNixAttribute(string Name, string Value)
		{
			mName = Name;
			mValue = Value;
		}

		public DalraNixAttribute(string Name, int Value)
		{
			mName = Name;
			mValue = Value.ToString();
		}

		public DalraNixAttribute(string Name, bool Value)
		{
			mName = Name;
			mValue = (Value) ? "true" : "false";
		}

		/// <summary>
		/// The value is not escaped, so a quote, ampersand or '&lt;' in it goes into the output as
		/// is.
		/// </summary>
		public override string  ToString()
		{
			return mName + "=" + "\"" + mValue + "\"";
		}
	}
}

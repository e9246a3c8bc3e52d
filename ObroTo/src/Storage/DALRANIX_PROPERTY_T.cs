/*
 * Name/value pair stored as strings: integers are kept in their ToString form, and implicit
 * conversions turn the pair back into int or string.
 */
namespace ObroTo.Storage
{
    public class DALRANIX_PROPERTY_T
    {
        public string sName;
        public string sValue;

        public DALRANIX_PROPERTY_T(string sN)
        {
            sName = sN;
        }

        public DALRANIX_PROPERTY_T(string sN, string sV)
        {
            sName = sN;
            sValue = sV;
        }

        public DALRANIX_PROPERTY_T(string sN, int sV)
        {
            sName = sN;
            sValue = sV.ToString();
        }

        public void Set(string sV)
        {
            sValue = sV;
        }

        public void Set(int sV)
        {
            sValue = sV.ToString();
        }

        public static implicit operator int(DALRANIX_PROPERTY_T t)
        {
            // int.Parse throws when sValue is not an integer, or when it is null, as it is after
            // the name-only constructor.
            return int.Parse(t.sValue);
        }

        public static implicit operator string(DALRANIX_PROPERTY_T t)
        {
            return t.sValue;
        }
    }
}

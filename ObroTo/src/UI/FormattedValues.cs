/*
 * Turns a byte count into rounded-up whole kilobytes: 0 gives 0 KB, 1 gives 1 KB and 1025 gives 2
 * KB.
 */
namespace ObroTo.UI {
    public class FormattedValues {
        public static string GetFileSizeString(ulong fileSize) {
            ulong sizeInKb = (fileSize + 1024 - 1) / 1024; //* Taille_en_ko = (Taille_octets + Taille_bloc - 1) / Taille_bloc; )

            return string.Format("{0:N0} KB", sizeInKb);
        }
    }
}

/*
 * Maps several IOException subclasses to fixed Czech messages for the user, and returns null for
 * any other exception, so callers need their own fallback text.
 */
using System.IO;

namespace RALRARIX.RALRARIXSystem {
    public class TIOOperations {
        /// <summary>
        /// None of these types derive from one another, so the order of checks does not change the
        /// result; a null argument fails every test and yields null.
        /// </summary>
        public static string GetIOErrorMessage(IOException e) {
            if (e is System.IO.DirectoryNotFoundException)
                return "Požadovaný adresář nebyl nalezen.";
            if (e is System.IO.EndOfStreamException)
                return "Nalezen konec souboru.";
            if (e is System.IO.FileNotFoundException)
                return "Požadovaný soubor nebyl nalezen.";
            if (e is System.IO.FileLoadException) 
                return "Chyba při načítání požadovaného souboru.";
            if (e is System.IO.PathTooLongException)
                return "Cesta nebo název souboru jsou příliš dlouhé.";
            return null;
        }
    }

}   

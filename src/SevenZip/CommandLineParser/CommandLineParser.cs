/*
 * Plain data holders for parsing command-line switches. CommandForm names a switch and whether
 * text after it is collected, while SwitchResult records whether the switch appeared, whether it
 * had a trailing minus, any post strings and a character index.
 */
using System.Collections;

namespace SevenZip.CommandLineParser {
    public class SwitchResult {
        public bool ThereIs;
        public bool WithMinus;
        public ArrayList PostStrings = new ArrayList();
        public int PostCharIndex;

        public SwitchResult() {
            ThereIs = false;
        }
    };

    public class CommandForm {
        public string IDString = "";
        public bool PostStringMode;

        public CommandForm(string idString, bool postStringMode) {
            IDString = idString;
            PostStringMode = postStringMode;
        }
    };

    class CommandSubCharsSet {
        public string Chars = "";
        public bool EmptyAllowed;
    };
}

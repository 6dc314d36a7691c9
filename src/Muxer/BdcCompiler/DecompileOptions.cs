/*
 * Holds eight on/off settings for turning command codes back into text. It has no logic of its
 * own, and callers read the flags through its properties.
 */
namespace Muxer.BdcCompiler
{
    public class DecompileOptions 
    {
        bool hexValues;
        bool addElseNumeralSystemAsComment;
        bool hexUnknownCommand;

        bool comparationByIf;
        bool makeLabels;
        bool sortLabels;

        bool playerStatusRegisterAsString;
        bool numberInStringPlayerStatusRegister;

        public bool HexValues { get => hexValues; set => hexValues = value; }
        public bool AddElseNumeralSystemAsComment { get => addElseNumeralSystemAsComment; set => addElseNumeralSystemAsComment = value; }
        public bool HexUnknownCommand { get => hexUnknownCommand; set => hexUnknownCommand = value; }

        public bool ComparationByIf { get => comparationByIf; set => comparationByIf = value; }
        public bool MakeLabels { get => makeLabels; set => makeLabels = value; }
        public bool SortLabels { get => sortLabels; set => sortLabels = value; }

        public bool PlayerStatusRegisterAsString { get => playerStatusRegisterAsString; set => playerStatusRegisterAsString = value; }
        public bool NumberInStringPlayerStatusRegister { get => numberInStringPlayerStatusRegister; set => numberInStringPlayerStatusRegister = value; }

        /// <summary>
        /// Six of the eight flags start on. HexValues and HexUnknownCommand keep the default false,
        /// so those two are the only ones a caller must set to turn on.
        /// </summary>
        public DecompileOptions()
        {
            this.addElseNumeralSystemAsComment = true;
            this.comparationByIf = true;
            this.makeLabels = true;
            this.sortLabels = true;
            this.playerStatusRegisterAsString = true;
            this.numberInStringPlayerStatusRegister = true;
        }
    }
}

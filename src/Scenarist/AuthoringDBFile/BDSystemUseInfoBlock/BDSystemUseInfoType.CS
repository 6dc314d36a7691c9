namespace Scenarist.AuthoringDBFile.BDSystemUseInfoBlock
{
    /// <summary>
    /// Сюда входят разнообразные настройки, которые не относятся к прочим информационным блокам файла.
    /// </summary>
    public class BDSystemUseInfoType
    {
        /// <summary>
        /// Опубликовывать сигнал об использовании системного дескриптора BD-ROM аврторинг-проекта.
        /// </summary>
        public bool EnableBDSystemUse;

        /// <summary>
        /// Режим опубликования системного дескриптора BD-ROM аврторинг-проекта.
        /// </summary>
        /// <remarks>
        /// 1: Автоматическое опубликование: необходимость публикования определяется автоматически. В данном режиме необходимо  указать размер генерируемого дескриптора (BDSystemUseDescDataSize).
        /// </remarks>
        public int BDSystemUseDescSettingType;

        /// <summary>
        /// Размер генерируемого дескриптора.
        /// </summary>
        public int AutoBDSystemUseDescDataSize;
    }
}

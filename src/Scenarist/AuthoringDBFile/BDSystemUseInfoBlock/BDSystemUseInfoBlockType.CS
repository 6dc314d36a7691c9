namespace Scenarist.AuthoringDBFile.BDSystemUseInfoBlock
{
    /// <summary>
    /// Информация о системном дескрипторе.
    /// </summary>
    public class BDSystemUseInfoBlockType
    {
        /// <summary>
        /// Главные настройки.
        /// </summary>
        public BDSystemUseInfoType BDSystemUseInfo;

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public BDSystemUseInfoBlockType()
        {
            BDSystemUseInfo = new BDSystemUseInfoType();
            BDSystemUseInfo.AutoBDSystemUseDescDataSize = 20;
        }
    }
}

using Scenarist.AuthoringDBFile.BDJavaBlock;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Scenarist.AuthoringDBFile.BDJavaBlock
{
    /// <summary>
    /// Тип, описывающий jar-блок.
    /// </summary>
    public class JarBlock
    {
        /// <summary>
        /// Текущие элементы блока.
        /// </summary>
        [XmlElement("Jar")]
        public JarEntry[] Jar;

        /// <summary>
        /// Конструктор в традициях проекта.
        /// </summary>
        public JarBlock()
        {
            Jar = new JarEntry[0];
        }
    }

    /// <summary>
    /// Тип, описывающий список ID применяющихся приложений.
    /// </summary>
    public class ApplicationNameIDList
    {
        /// <summary>
        /// Элементы списка.
        /// </summary>
        [XmlElement("ApplicationNameID")]
        public int[] ApplicationNameID;
    }

    /// <summary>
    /// Тип, под приложения.
    /// </summary>
    public class BDJApplicationBlock
    {
        /// <summary>
        /// Текущие элементы блока.
        /// </summary>
        [XmlElement("Application")]
        public ApplicationEntry[] Application;

        /// <summary>
        /// Метод ищет приложение по ID.
        /// </summary>
        /// <param name="ID">Искомый ID.</param>
        /// <returns>Искомое приложение.</returns>
        public ApplicationEntry GetApplication(int ID, out bool present)
        {
            present = false;

            if(Application == null)
            {
                return new ApplicationEntry();
            }

            for (int i = 0; i < Application.Length; i++)
            {
                if (Application[i].ID == ID)
                {
                    present = true;
                    return Application[i];
                }
            }

            return new ApplicationEntry();
        }
    }

    /// <summary>
    /// Тип, описывающий BDJ-блок.
    /// </summary>
    public class BDJObjectBlock
    {
        /// <summary>
        /// Текущие элементы блока.
        /// </summary>
        [XmlElement("BDJO")]
        public BDJOEntry[] BDJO;

        public BDJObjectBlock()
        {
            BDJO = new BDJOEntry[0];
        }

        /// <summary>
        /// Метод получает ID по BDID. Попутно - подключает BDJO к Title.
        /// </summary>
        /// <param name="bdid">BDID.</param>
        /// <param name="titleID">ID тайтла, куда будет подключатся BDJO.</param>
        /// <returns>ID объекта.</returns>
        public int GetIDAndConnectToTitle(int bdid, int titleID)
        {
            if (BDJO == null)
            {
                return -1;
            }

            if (BDJO.Length == 0)
            {
                return -1;
            }

            for (int i = 0; i < BDJO.Length; i++)
            {
                if (BDJO[i].BDID == bdid)
                {
                    BDJO[i].ParentObjectID = titleID; //connection!
                    return BDJO[i].ID;
                }
            }

            return -1;
        }

        /// <summary>
        /// Метод получает ID по BDID.
        /// </summary>
        /// <param name="bdid">BDID.</param>
        /// <returns>ID объекта.</returns>
        public int GetID(int bdid)
        {
            if (BDJO == null)
            {
                return -1;
            }

            if (BDJO.Length == 0)
            {
                return -1;
            }

            for (int i = 0; i < BDJO.Length; i++)
            {
                if (BDJO[i].BDID == bdid)
                {
                    return BDJO[i].ID;
                }
            }

            return -1;
        }

        /// <summary>
        /// Метод получает BDID по ID.
        /// </summary>
        /// <param name="id">ID.</param>
        /// <returns>BDID объекта.</returns>
        public int GetBDID(int id)
        {
            if (BDJO == null)
            {
                return -1;
            }

            if (BDJO.Length == 0)
            {
                return -1;
            }

            for (int i = 0; i < BDJO.Length; i++)
            {
                if (BDJO[i].ID == id)
                {
                    return BDJO[i].BDID;
                }
            }

            return -1;
        }

        /// <summary>
        /// Метод получает наибольший BDID.
        /// </summary>
        /// <returns>BDID объекта.</returns>
        public int GetMaxBDID()
        {
            int result = 0;

            if (BDJO == null)
            {
                return -1;
            }

            if (BDJO.Length == 0)
            {
                return -1;
            }

            for (int i = 0; i < BDJO.Length; i++)
            {
                if (BDJO[i].BDID > result)
                {
                    result = BDJO[i].BDID;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Тип, описывающий BDJ-профили блока.
    /// </summary>
    public class BDJProfileBlock
    {
        /// <summary>
        /// Текущие элементы блока.
        /// </summary>
        [XmlElement("BDJProfile")]
        public BDJProfileType[] BDJProfile;

        /// <summary>
        /// Метод ищет искомый профиль по его ID.
        /// </summary>
        /// <param name="id">Искомый профиль.</param>
        /// <param name="present">Профиль имемтся или нет?.</param>
        /// <returns>Искомый элемент блока.</returns>
        public BDJProfileType GetProfile(int id, out bool present)
        {
            present = false;

            if (BDJProfile != null)
            {
                for (int i = 0; i < BDJProfile.Length; i++)
                {
                    if (BDJProfile[i].ID == id)
                    {
                        present = true;
                        return BDJProfile[i];
                    }
                }
            }

            return new BDJProfileType();
        }
    }

    /// <summary>
    /// Тип, описывающий BDJ имена блока.
    /// </summary>
    public class BDJApplicationNameBlock
    {
        /// <summary>
        /// Текущие элементы блока.
        /// </summary>
        [XmlElement("BDJApplicationName")]
        public BDJApplicationNameType[] BDJApplicationName;

        /// <summary>
        /// Метод ищет искомый артефакт по его ID.
        /// </summary>
        /// <param name="id">Искомый артефакт.</param>
        /// <param name="present">Артефакт имемтся или нет?.</param>
        /// <returns>Искомый элемент блока.</returns>
        public BDJApplicationNameType GetAppName(int id, out bool present)
        {
            present = false;

            if (BDJApplicationName != null)
            {
                for (int i = 0; i < BDJApplicationName.Length; i++)
                {
                    if (BDJApplicationName[i].ID == id)
                    {
                        present = true;
                        return BDJApplicationName[i];
                    }
                }
            }

            return new BDJApplicationNameType();
        }
    }

    /// <summary>
    /// Тип, описывающий информацию BDJava блока.
    /// </summary>
    public class BDJavaBlockType
    {
        /// <summary>
        /// Объекты.
        /// </summary>
        public BDJObjectBlock BDJObject_Block;

        /// <summary>
        /// Приложения.
        /// </summary>
        public BDJApplicationBlock BDJApplication_Block;

        /// <summary>
        /// Профили.
        /// </summary>
        public BDJProfileBlock BDJProfile_Block;

        /// <summary>
        /// Названия приложений.
        /// </summary>
        public BDJApplicationNameBlock BDJApplicationName_Block;

        /// <summary>
        /// Jar-файлы.
        /// </summary>
        public JarBlock Jar_Block;

        /// <summary>
        /// Метод вставки jar-файла; ничего не делает.
        /// </summary>
        public void InsertJar(int id, int bdid, string fileName, string languageCode)
        {
        }
    }
}

namespace Scenarist.AuthoringDBFile.ScenarioInfo
{
    /// <summary>
    /// The kind of a scenario card, stored as an int in its type and parentType fields.
    /// </summary>
    public enum ItemType
    {
        VIEW,
        DIR_FirstPlayback,
        DIR_TopMenu,
        PlayItem,
        SubPlayItem
    }

    /// <summary>
    /// The parentId of a card that hangs directly under the view.
    /// </summary>
    public enum ParentID_Type
    {
        ROOT = -1
    }

    /// <summary>
    /// Clip application_type values (ClipInfoType.ApplicationType): 1 the main TS of a movie,
    /// 5 a sub TS holding interactive graphics.
    /// </summary>
    public static class APPLICATION_TYPE
    {
        public const int HDMV_1 = 1;
        public const int SUBTS_IG_5 = 5;
    }

    /// <summary>
    /// Title_object_type values of the index table: 1 a movie object, 2 a BD-J object.
    /// </summary>
    public static class TITLE_OBJECT_TYPE
    {
        public const int HDMV_MOBJ = 1;
        public const int BDJ = 2;
    }

    /// <summary>
    /// The BD-J object and JAR cards; nothing fills or reads them.
    /// </summary>
    public struct BDJOINFO_type
    {
    }

    public struct JARINFO_type
    {
    }
}

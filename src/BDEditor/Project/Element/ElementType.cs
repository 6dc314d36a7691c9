/*
 * Kinds of project element, from muxed and independent streams through clips, playlists, play
 * items, sub-paths and stream tables to titles, folders and movie or Java objects.
 */
using System;

namespace BDEditor.Project.Element
{
    public enum ElementType
    {
        /// <summary>
        /// Void is declared first, so it takes value 0 and is the default.
        /// </summary>
        Void,
        VideoMuxed,
        VideoIndep,
        AudioPriMuxed,
        AudioPriIndep,
        PESMuxed,
        PESIndep,
        IESMuxed,
        IESIndep,
        Clip,
        ClipVideo,
        ClipPriAudio,
        ClipIES,
        ClipPES,
        PlayList,
        UserOP,
        PlayItem,
        SubPath,
        SubPlayItem,
        TimeMark,
        SubPlayItemSubClip,
        ClipSecVideo,
        ClipSecAudio,
        STNTable,
        STNStream,
        TitlesIndex,
        Title,
        Folder,
        VisualTitle,
        MovieObject,
        JavaObject
    }
}

/*
 * Holds one title entry: its number, a movie-object flag, a playback-type flag, a search rule, and
 * either a playlist number or an attached movie object. Instances come only from the two static
 * factories, which differ just in the flag they pass to the private constructor. A negative
 * playlist number marks an attached movie object: SetMovieObject stores -1 with it, and
 * GetMovieObject refuses while the number is zero or more.
 */
using System;

namespace BlbObjects
{
    internal class BlbTitle
    {
        /// <summary>
        /// FirstPlay is 65535, the largest ushort, which keeps it apart from TopMenu at 0 and
        /// FirstTitle at 1.
        /// </summary>
        internal enum Number
        {
            FirstPlay = ushort.MaxValue,
            TopMenu = 0,
            FirstTitle = 1,
        }

        internal enum Search
        {
            Permitted = 0,
            ProhibitedButDisplayed = 2,
            ProhibitedAndNotDisplayed = 3,
        }

        private Number number;
        private bool isMovieObject;
        private bool isPlaybackType;
        private Search searchType;
        private BlbMovieObject movieObject;
        /// <summary>
        /// Holds a playlist number when it is zero or more, and -1 once SetMovieObject has run.
        /// </summary>
        private int playlistNumber;

        internal Number GetNumber()
        {
            return number;
        }

        internal void SetNumber(Number c)
        {
            number = c;
        }

        internal bool IsMovieObject()
        {
            return isMovieObject;
        }

        private void SetIsMovieObject(bool c)
        {
            isMovieObject = c;
        }

        internal bool IsPlaybackType()
        {
            return isPlaybackType;
        }

        private void SetIsSetPlaybackType(bool c)
        {
            isPlaybackType = c;
        }

        internal Search GetSearchType()
        {
            return searchType;
        }

        private void SetSearchType(Search c)
        {
            searchType = c;
        }

        internal int GetPlaylist()
        {
            if (IsMovieObject())
            {
                throw new InvalidOperationException("Title: not a movie object.");
            }

            return playlistNumber;
        }

        internal BlbMovieObject GetMovieObject()
        {
            if (IsMovieObject())
            {
                throw new InvalidOperationException("Title: not a movie object.");
            }

            // A title created with a playlist number such as 5 throws here until SetMovieObject
            // replaces that number with -1. A title created with a negative number gets null
            // instead, because the constructor leaves movieObject unset.
            if (playlistNumber >= 0)
            {
                throw new InvalidOperationException("Title: no movie object.");
            }

            return movieObject;
        }

        internal void SetMovieObject(BlbMovieObject c)
        {
            if (IsMovieObject())
            {
                throw new InvalidOperationException("Title: not a movie object.");
            }

            playlistNumber = -1;
            movieObject = c;
        }

        internal int SetPlaylist()
        {
            if (!IsMovieObject())
            {
                throw new InvalidOperationException("Title: not a playlist.");
            }

            return playlistNumber;
        }

        private BlbTitle(Number c, int e, bool h, bool i, Search m)
        {
            SetNumber(c);
            SetIsMovieObject(h);
            SetIsSetPlaybackType(i);
            SetSearchType(m);
            playlistNumber = e;
            movieObject = null;
        }

        internal static BlbTitle CreateMovie(Number c, int e, bool h, Search i)
        {
            return new BlbTitle(c, e, false, h, i);
        }

        internal static BlbTitle CreateTimeBased(Number c, int e, bool h, Search i)
        {
            return new BlbTitle(c, e, true, h, i);
        }
    }
}

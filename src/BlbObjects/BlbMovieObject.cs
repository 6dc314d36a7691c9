/*
 * Holds the flags of one movie object together with its id. Instances come only from Create, which
 * forwards to the private constructor, and every setter is private, so the values are fixed once
 * created.
 */
using BriveVel;
using TelleRia;
using ObmeLio;
using System.Runtime.CompilerServices;

namespace BlbObjects
{
  /// <summary>
  /// In the shown code the id is the object's zero-based position in the movie object file, and the
  /// three booleans are single bits from the object's flag byte.
  /// </summary>
  internal class BlbMovieObject
  {
    private int id;
    private bool resumeIntention;
    private bool menuCallMask;
    private bool titleSearchMask;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal int GetId() => id;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetId(int value) => id = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal bool GetResumeIntention() => resumeIntention;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetResumeIntention(bool value) => resumeIntention = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal bool GetMenuCallMask() => menuCallMask;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetMenuCallMask(bool value) => menuCallMask = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal bool GetTitleSearchMask() => titleSearchMask;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetTitleSearchMask(bool value) => titleSearchMask = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private BlbMovieObject(int id, bool resumeIntention,
      bool menuCallMask, bool titleSearchMask)
    {
      
      SetId(id);
      SetResumeIntention(resumeIntention);
      SetMenuCallMask(menuCallMask);
      SetTitleSearchMask(titleSearchMask);
    }

    /// <summary>
    /// Factory that forwards its arguments unchanged to the private constructor.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static BlbMovieObject Create(int id,
      bool resumeIntention, bool menuCallMask, bool titleSearchMask) =>
      
      new BlbMovieObject(id, resumeIntention, menuCallMask, titleSearchMask);
  }
}

/*
 * Graphics parameter sets under the Scenarist5 namespace with the same fields as the Scenarist
 * ProjectInfo ones, yet distinct types, so C# will not convert between them implicitly.
 */
namespace Scenarist5.AuthoringDBFile.ProjectInfo
{
  using System.Resources;
  using System.Runtime.CompilerServices;
  using System.Windows.Forms;
  using Scenarist;

  public struct GraphParamInfoType
  {
    public int HorizontalSize;
    public int VerticalSize;
    public int VideoFrameRate;
    public int ProgressiveInterlace;
  }

  public struct TextGraphParamInfoType
  {
    public int HorizontalSize;
    public int VerticalSize;
    public int VideoFrameRate;
    public int ProgressiveInterlace;
    public int TextSTCharactorCode;
  }

}

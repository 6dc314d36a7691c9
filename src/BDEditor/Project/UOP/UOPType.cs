/*
 * UOP state of permitted, prohibited or none; Permitted is value 0 and the default.
 */
namespace BDEditor.Project.UOP
{
    public enum UOPType
    {
        Permitted,
        Prohibited,
        None
    }
}

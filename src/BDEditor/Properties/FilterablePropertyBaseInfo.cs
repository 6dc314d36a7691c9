namespace BDEditor.Properties
{
	/// <summary>
	/// BDEditor's name for the filtering property-grid base, which Muxer.ObjectEditorAttributes holds.
	/// </summary>
	public class FilterablePropertyBaseInfo : Muxer.ObjectEditorAttributes.FilterablePropertyBase
	{
	}
}

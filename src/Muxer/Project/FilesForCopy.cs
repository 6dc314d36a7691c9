/*
 * Holds one source path and one destination path as two string properties, listed source first in
 * the property editor.
 */
using System.ComponentModel;
namespace Muxer.Project
{
	[TypeConverter(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
	public class FilesForCopy : Muxer.ObjectEditorAttributes.FilterablePropertyBase
	{
		private string m_sourceFile;
		
		private string m_destinationFile;
		
		[Muxer.ObjectEditorAttributes.PropertyOrder(10)]
		public string SourceFile
		{
			get
			{
				return m_sourceFile;
			}
			set
			{
				m_sourceFile = value;
			}
		}
		
		[Muxer.ObjectEditorAttributes.PropertyOrder(20)]
		public string DestinationFile
		{
			get
			{
				return m_destinationFile;
			}
			set
			{
				m_destinationFile = value;
			}
		}
		
	}
}

/*
 * Marks the element as a Java object and lays it out as a fixed-size box on the editor canvas. The
 * first layout gives it a project ID, and every layout clears its connections.
 */
using BDEditor.Project.Element;
using BDEditor.Project.PlayLists;
using System;
using System.Runtime.CompilerServices;

namespace BDEditor.Project.Java
{
	public class BDJOFile : JavaFile
	{
		public BDJOFile()
		{
			this.Type = ElementType.JavaObject;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Align(BBProject project, int startY, int startX, int width, int height, int distX)
		{
			if (this.ID == 0L)
			{
				this.ID = project.GetID();
			}
			base.Connections = new VLConnection[0];
			base.Top = startY;
			base.Left = startX;
			base.Width = width;
			base.Height = height;
			return width + distX;
		}
	}
}

/*
 * Wraps one Scenarist5 ProjectInfoType; the parameterless constructor leaves it null, as
 * XmlSerializer needs, and the other converts a Scenarist project into it.
 */
using System;
using System.Runtime.CompilerServices;

namespace Scenarist5.AuthoringDBFile.ProjectInfo;

public class DiscProjectInfoType
{
	public ProjectInfoType ProjectInfo;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public DiscProjectInfoType()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public DiscProjectInfoType(Scenarist.AuthoringDBFile.ProjectInfo.ProjectInfoType project, int ID, Guid guid, bool deleteSimulatePath)
	{
		ProjectInfo = new ProjectInfoType(project, ID, guid, deleteSimulatePath);
	}
}

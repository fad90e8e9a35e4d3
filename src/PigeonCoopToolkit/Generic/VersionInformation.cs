namespace PigeonCoopToolkit.Generic {

using System;

[Serializable]
public class VersionInformation
	{

		public string Name;
		public int Minor;
		public int Patch;
		/// <summary>
		/// Major starts at 1 unless the constructor sets it. Minor and Patch start at 0.
		/// </summary>
		public int Major=1;

		public VersionInformation(string name,int major,int minor,int patch)
		{
			Name=name;
			Major=major;
			Minor=minor;
			Patch=patch;
		}

		public override string ToString()
		{
			// For example, Name "Tools" with 2, 3, 1 gives "Tools 2.3.1".
			return string.Format("{0} {1}.{2}.{3}",Name,Major,Minor,Patch);
		}

		/// <summary>
		/// Match the specified other. If loose match is true, we aren't comparing the patch. (Changes won't effect program).
		/// </summary>
		/// <param name="other">Other.</param>
		/// <param name="looseMatch">If set to <c>true</c> loose match.</param>
		public bool Match(VersionInformation other,bool looseMatch)
		{
			// A loose match ignores Patch, so 2.3.1 matches 2.3.7. Name comparison is exact and
			// case-sensitive.
			if (looseMatch)
			{
				return other.Name==Name && other.Major==Major && other.Minor==Minor;
			}
			else
			{
				return other.Name==Name && other.Major==Major && other.Minor==Minor && other.Patch==Patch;
			}
		}

	}
}

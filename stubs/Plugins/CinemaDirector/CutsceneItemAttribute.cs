// Stand-in for CinemaDirector (third-party Unity asset): the attribute that files a cut-scene item under
// a menu category and label in the editor; it has no effect at run time.
using System;

namespace CinemaDirector
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class CutsceneItemAttribute : Attribute
	{
		public string Category { get; private set; }
		public string Label { get; private set; }

		public CutsceneItemAttribute(string category, string label)
		{
			Category = category;
			Label = label;
		}
	}
}

using System;
using System.Linq;
using System.Xml.Serialization;

namespace GarmeNo {
	/// <summary>
	/// Four-part module version; each part is its own XML element so XmlSerializer can read it.
	/// </summary>
	public class ModuleVersion
	{
		[XmlElement]
		public int Major
		{ get; set; }
		[XmlElement]
		public int Minor
		{ get; set; }
		[XmlElement]
		public int Build
		{ get; set; }
		[XmlElement]
		public int Revision
		{ get; set; }

		private int[] Parts => new[] { Major, Minor, Build, Revision };

		public override String ToString() {
			return ToString(4);
		}

		/// <summary>
		/// The first fieldCount parts joined by dots.
		/// </summary>
		public String ToString(int fieldCount) {
			return String.Join(".", Parts.Take(fieldCount));
		}

		private static int Compare(ModuleVersion left, ModuleVersion right) {
			int[] leftParts = left.Parts, rightParts = right.Parts;
			for (int i = 0; i < leftParts.Length; i++) {
				if (leftParts[i] != rightParts[i])
					return leftParts[i].CompareTo(rightParts[i]);
			}
			return 0;
		}

		public static bool operator >(ModuleVersion left, ModuleVersion right) {
			return Compare(left, right) > 0;
		}

		public static bool operator <(ModuleVersion left, ModuleVersion right) {
			return Compare(left, right) < 0;
		}
	}
}

/*
 * Orders voltage levels by rated voltage, highest first, with null entries sorted after all
 * non-null ones.
 */
using System;

namespace Sheet.Core.Data
{
	public class Compare
	{
		public static int VoltageLvlByRate(VoltageLevel x, VoltageLevel y)
		{
			if (y == null)
			{
				if (x == null)
				{
					return 0;

				}
				else
				{
					return -1;

				}
			}
			else
			{
				if (x == null)
				{
					return 1;

				}
				else
				{
					// The operands are swapped, so higher ratings come first.
					return y.Rated.CompareTo(x.Rated);
				}

			}

		}
	}
}

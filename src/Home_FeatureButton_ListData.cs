/*
 * Describes one home feature button by its feature type and badge count, with a fixed 150 by 200
 * size that the list layout uses for every item.
 */
using System;

public class Home_FeatureButton_ListData : ListAreaItemData
{

		public enum Type
		{
				ACHIEVEMENT,
				CHARACTER,
				OUTLOOK,
				SOCIAL,
				ITEM,
				TALENT,
				FAIRY,
		}


		public Type type;
		public int badgeCount;

		public Home_FeatureButton_ListData (int index, Type type, int badgeCount = 0)
		{
				this.index = index;
				this.type = type;
				this.badgeCount = badgeCount;
		}


		public override float GetWidth ()
		{
				return 150f;
		}

		public override float GetHeight ()
		{
				return 200f;
		}
}

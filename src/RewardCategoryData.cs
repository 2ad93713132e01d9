/*
 * Wraps a numeric reward category code as a RewardCategory, gives its display name, and orders
 * categories by a fixed display rank rather than by enum value. The constructor converts the code
 * through CategoryIntToEnum. CompareTo looks both categories up in the rank table that the static
 * constructor builds, so sorting puts SpecialEvents first and Retail last.
 */
using System;
using System.Collections.Generic;

public class RewardCategoryData : IComparable<RewardCategoryData>
{
	public enum RewardCategory
	{
	Rooms=1,
	Restaurants=2,
	NightLife=3,
	Shows=4,
	Attractions=5,
	Other=6,
	Travel=7,
	Retail=8,
	SpecialEvents=9,
	Nothing=10,
	}

	private RewardCategory m_categoryId = RewardCategory.Nothing;
    /// <summary>
    /// Rank for each category, with lower ranks sorting first; Nothing has no entry.
    /// </summary>
    private static Dictionary<RewardCategory, int> s_categorySortOrder;
    
    public RewardCategoryData(int categoryInt)
    {
        m_categoryId = CategoryIntToEnum(categoryInt);
    }

    static RewardCategoryData()
    {
        s_categorySortOrder = new Dictionary<RewardCategory, int> ()
        {
			{RewardCategory.SpecialEvents, 0},
            {RewardCategory.Shows, 1},
            {RewardCategory.Restaurants, 2},
            {RewardCategory.Rooms, 3},
            {RewardCategory.NightLife, 4},
            {RewardCategory.Attractions, 5},
            {RewardCategory.Other, 6},
            {RewardCategory.Travel, 7},
            {RewardCategory.Retail, 8},
        };
    }

    public RewardCategory CategoryId { get { return m_categoryId; } }

    public int CompareTo(RewardCategoryData otherCategoryData)
    {
        // Any instance sorts after null.
        if (otherCategoryData == null)
            return 1;

        // A category with no rank compares equal to a ranked one, and a ranked one sorts after an
        // unranked one.
        if (!s_categorySortOrder.ContainsKey(m_categoryId)
            && s_categorySortOrder.ContainsKey(otherCategoryData.m_categoryId))
        {
            return 0;
        }
        else if (s_categorySortOrder.ContainsKey(m_categoryId)
            && !s_categorySortOrder.ContainsKey(otherCategoryData.m_categoryId))
        {
            return 1;
        }
        else if (!s_categorySortOrder.ContainsKey(m_categoryId)
            && s_categorySortOrder.ContainsKey(otherCategoryData.m_categoryId))
        {
            return -1;
        }

        // Both are ranked here: Shows (1) against Rooms (3) gives -1, so Shows sorts first.
        return (s_categorySortOrder[m_categoryId].CompareTo(s_categorySortOrder[otherCategoryData.m_categoryId]));
    }

    /// <summary>
    /// Codes differ from the enum values: 9, 10 and 11 give Travel, Retail and SpecialEvents, while
    /// 7, 8 and any unknown code give Other; Nothing is never returned.
    /// </summary>
    public static RewardCategory CategoryIntToEnum(int categoryInt)
    {
        RewardCategory propCategory = RewardCategory.Other;
        switch (categoryInt)
        {
			case 1: propCategory = RewardCategory.Rooms; break;
			case 2: propCategory = RewardCategory.Restaurants; break;
			case 3: propCategory = RewardCategory.NightLife; break;
			case 4: propCategory = RewardCategory.Shows; break;
			case 5: propCategory = RewardCategory.Attractions; break;
	        case 6: propCategory = RewardCategory.Other; break;
			case 9: propCategory = RewardCategory.Travel; break;
			case 10: propCategory = RewardCategory.Retail; break;
			case 11: propCategory = RewardCategory.SpecialEvents; break;

			default : propCategory = RewardCategory.Other; break;
        }
        return (propCategory);
    }

    public string CategoryName
    {
        get
        {
            switch (m_categoryId)
            {
				case RewardCategory.Rooms: return ("Rooms");
				case RewardCategory.Restaurants: return ("Restaurants");
				case RewardCategory.NightLife: return ("NightLife");
				case RewardCategory.Shows: return ("Shows");
				case RewardCategory.Attractions: return ("Attractions");
				case RewardCategory.Other: return ("Other");
				case RewardCategory.Travel: return ("Travel");
				case RewardCategory.Retail: return ("Retail");
				// Only SpecialEvents differs from its enum name, gaining a space.
				case RewardCategory.SpecialEvents: return ("Special Events");
				case RewardCategory.Nothing: return ("Nothing");

				default: return ("Nothing");
            }
        }
    }
}

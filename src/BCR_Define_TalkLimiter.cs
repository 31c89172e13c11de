/// <summary>
/// Limiter ids of the talk master data (BCR_List_Talk.Limit_01 to Limit_04, and the LimiterID of
/// BCR_List_TalkLimiterParam for the seasons and times of day, whose two limits are the month or
/// hour range). 0 is an empty slot and places no limit.
/// </summary>
public enum BCR_Define_TalkLimiter
{
	// 季節
	SPRING					= 1,
	SUMMER					= 2,
	AUTUMN					= 3,
	WINTER					= 4,

	// 時間帯
	MORNING					= 5,
	DAYTIME					= 6,
	EVENING					= 7,
	NIGHT					= 8,
	MIDNIGHT				= 9,

	// 曜日
	SUNDAY					= 10,
	MONDAY					= 11,
	TUESDAY					= 12,
	WEDNESDAY				= 13,
	THURSDAY				= 14,
	FRIDAY					= 15,
	SATURDAY				= 16,

	// 月
	JANUARY					= 17,
	FEBRUARY				= 18,
	MARCH					= 19,
	APRIL					= 20,
	MAY						= 21,
	JUNE					= 22,
	JULY					= 23,
	AUGUST					= 24,
	SEPTEMBER				= 25,
	OCTOBER					= 26,
	NOVEMBER				= 27,
	DECEMBER				= 28,

	// 日
	DAYS_01st				= 29,
	DAYS_02nd				= 30,
	DAYS_03rd				= 31,
	DAYS_04th				= 32,
	DAYS_05th				= 33,
	DAYS_06th				= 34,
	DAYS_07th				= 35,
	DAYS_08th				= 36,
	DAYS_09th				= 37,
	DAYS_10th				= 38,
	DAYS_11th				= 39,
	DAYS_12th				= 40,
	DAYS_13th				= 41,
	DAYS_14th				= 42,
	DAYS_15th				= 43,
	DAYS_16th				= 44,
	DAYS_17th				= 45,
	DAYS_18th				= 46,
	DAYS_19th				= 47,
	DAYS_20th				= 48,
	DAYS_21st				= 49,
	DAYS_22nd				= 50,
	DAYS_23rd				= 51,
	DAYS_24th				= 52,
	DAYS_25th				= 53,
	DAYS_26th				= 54,
	DAYS_27th				= 55,
	DAYS_28th				= 56,
	DAYS_29th				= 57,
	DAYS_30th				= 58,
	DAYS_31st				= 59,

	// その他
	FIRST					= 60,
	TUTORIAL				= 61,
	NAMELESS				= 62,
	REVIEW					= 63,
}

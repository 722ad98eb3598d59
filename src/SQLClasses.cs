/*
 * Defines the row types that SimpleSQL fills from query results. Each selected column sets the
 * property of the same name, so property names carry the column spelling, including MAIN_CHARCTER.
 * A property whose column a query does not select keeps its default value; for example, the
 * description lookups fill only DESCRIPTION.
 */
using SimpleSQL;

/// <summary>
/// Row of getAreaInfo's query. FONT_SIZE drives the collider, tag and forest image sizes there.
/// FONT_TYPE and MATERIAL_TYPE are asset names under Resources/Fonts.
/// </summary>
public class areaData
{
	[PrimaryKey]
	public string NAME { get; set; }
	public string DESCRIPTION { get; set; }
	public string AREA_TYPE { get; set; }
	public float X { get; set; }
	public float Y { get; set; }
	public float Z { get; set; }
	public float FONT_SIZE { get; set; }
	public string FONT_TYPE { get; set; }
	public string MATERIAL_TYPE { get; set; }
	public float ROTATION { get; set; }
	public float CURVE { get; set; }
}

public class bookChapterData
{
	[PrimaryKey] public int ID { get; set; }
	public string CHAPTER_NAME { get; set; }
	public string CHAPTER_CHRONOLOGY { get; set; }
}

public class bookData
{
	[PrimaryKey] public int ID { get; set; }
	public string BOOK_NAME { get; set; }
	public string RELEASE_DATE { get; set; }
	public string SUMMARY { get; set; }
}

/// <summary>
/// Not a query row: Recap builds these in code to remember marker and bubble positions.
/// </summary>
public class bubbleCoords
{
	public float X { get; set; }
	public float Y { get; set; }
}

public class characterData
{
	[PrimaryKey] public int ID { get; set; }
	public string NAME { get; set; }
	public string PORTRAIT { get; set; }
	public string ACTOR_NAME { get; set; }
	public string SHORT_DESC { get; set; }
	public int CNT { get; set; }
}

public class characterQuoteData
{
	[PrimaryKey] public string CHARACTER_ID_1 { get; set; }
	public string CHARACTER_ID_2 { get; set; }
	public string PORTRAIT1 { get; set; }
	public string PORTRAIT2 { get; set; }
	public string QUOTE { get; set; }
	public string QUOTE_SOURCE { get; set; }
	public string NAME1 { get; set; }
	public string NAME2 { get; set; }
}

public class checkEpisodeData
{
	public int SEASON_ID { get; set; }
}

public class checkEpisodeExists
{
	public int x { get; set; }
}

public class episodeData
{
	[PrimaryKey] public int ID { get; set; }
	public int EPISODE_NUMBER { get; set; }
	public string EPISODE_IMAGE { get; set; }
	public string AIR_DATE { get; set; }
	public string EPISODE_NAME { get; set; }
	public string EPISODE_SYNOPSIS { get; set; }
}

/// <summary>
/// Shared by the settlement list and both description lookups. IS_CUSTOM 1 makes Map_2D list a row
/// as "City", and TEXT_POSITION scales the label's 0.7 offset.
/// </summary>
public class infoTextData
{
	[PrimaryKey] public int id { get; set; }
	public float X_AXIS { get; set; }
	public float Y_AXIS { get; set; }
	public float Z_AXIS { get; set; }
	public string NAME { get; set; }
	public string DESCRIPTION { get; set; }
	public string TYPE { get; set; }
	public int IS_CUSTOM { get; set; }
	public float TEXT_POSITION { get; set; }
}

/// <summary>
/// MAIN_CHARCTER and DEAD are read as strings. Both Recap queries fill the misspelt property, the
/// book one through an alias.
/// </summary>
public class sceneBubbleCharacterData
{
	[PrimaryKey] public string NAME { get; set; }
	public string PORTRAIT { get; set; }
	public string MAIN_CHARCTER { get; set; }
	public int CHARACTER_ID { get; set; }
	public string DEAD { get; set; }
}

/// <summary>
/// Recap reads only the coordinates. The book query selects neither Z_AXIS nor BUBBLE_COUNT, so
/// they stay 0 there.
/// </summary>
public class sceneBubbleCountData
{
	[PrimaryKey] public float X_AXIS { get; set; }
	public float Y_AXIS { get; set; }
	public float Z_AXIS { get; set; }
	public int BUBBLE_COUNT { get; set; }
}

/// <summary>
/// Recap treats SCENE_ORDER as 1-based, using it as the bubble label, the name suffix and the
/// infoSceneID index.
/// </summary>
public class sceneInfoData
{
	[PrimaryKey] public int ID { get; set; }
	public float X_AXIS { get; set; }
	public float Y_AXIS { get; set; }
	public float Z_AXIS { get; set; }
	public string SCENE_SYNOPSIS { get; set; }
	public string SCENE_SHORT { get; set; }
	public string SCENE_TRANSCRIPT { get; set; }
	public int SCENE_ORDER { get; set; }
	public string LOCATION { get; set; }
}

public class seasonData
{
	[PrimaryKey] public int ID { get; set; }
	public string SEASON_NUMBER { get; set; }
	public int YEAR { get; set; }
	public string SEASON_IMAGE { get; set; }
	public string SEASON_DESCRIPTION { get; set; }
}

public class singleAreaData
{
	[PrimaryKey] public string NAME { get; set; }
	public string DESCRIPTION { get; set; }
	public string AREA_TYPE { get; set; }
	public float X { get; set; }
	public float Y { get; set; }
	public float Z { get; set; }
	public float FONT_SIZE { get; set; }
}

/// <summary>
/// Book-mode counterpart of sceneInfoData; CHAPTER_ORDER gives the bubble its name suffix and
/// label.
/// </summary>
public class singleChapterData
{
	[PrimaryKey] public int ID { get; set; }
	public int CHAPTER_ORDER { get; set; }
	public string LOCATION { get; set; }
	public float X_AXIS { get; set; }
	public float Y_AXIS { get; set; }
	public string CHAPTER_NAME { get; set; }
	public string CHAPTER_CHRONOLOGY { get; set; }
	public string SHORT_SYNOPSIS { get; set; }
	public string FULL_SYNOPSIS { get; set; }
}

public class singleCharData
{
	[PrimaryKey] public int ID { get; set; }
	public string NAME { get; set; }
	public string PORTRAIT { get; set; }
	public string MORE_INFO { get; set; }
	public string DESCRIPTION { get; set; }
	public string HISTORY { get; set; }
}

public class singleSettlementData
{
	[PrimaryKey] public string NAME { get; set; }
	public string DESCRIPTION { get; set; }
	public string TYPE { get; set; }
	public float X_AXIS { get; set; }
	public float Y_AXIS { get; set; }
	public float Z_AXIS { get; set; }
}

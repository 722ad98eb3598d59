-- The tables and columns that the scripts' queries name.
create table xxgot_towns (id integer primary key, code text, TYPE text, IS_CUSTOM integer, TEXT_POSITION real, X_AXIS real, Y_AXIS real, Z_AXIS real);
create table xxgot_towns_tl (town_code text, language text, name text, description text);
create table xxgot_areas (code text primary key, AREA_TYPE text, X real, Y real, Z real, FONT_SIZE real, FONT_TYPE text, MATERIAL_TYPE text, ROTATION real, CURVE real);
create table xxgot_areas_tl (area_code text, language text, NAME text, DESCRIPTION text);
create table xxgot_characters (id integer primary key, NAME text, PORTRAIT text, ACTOR_NAME text);
create table xxgot_characters_tl (character_id integer, language text, SHORT_DESC text, MORE_INFO text, DESCRIPTION text, HISTORY text);
create table xxgot_characters_quotes (CHARACTER_ID integer, CHARACTER_ID_1 integer, CHARACTER_ID_2 integer, QUOTE text, QUOTE_SOURCE text);
create table xxgot_locations (id integer primary key, LOCATION text, X_AXIS real, Y_AXIS real, Z_AXIS real);
create table xxgot_seasons (id integer primary key, SEASON_NUMBER text, YEAR integer, SEASON_IMAGE text);
create table xxgot_seasons_tl (season_id integer, language text, SEASON_DESCRIPTION text);
create table xxgot_episodes (id integer primary key, season_id integer, EPISODE_NUMBER integer, EPISODE_IMAGE text, AIR_DATE text);
create table xxgot_episodes_tl (episode_id integer, language text, EPISODE_NAME text, EPISODE_SYNOPSIS text);
create table xxgot_scenes (id integer primary key, episode_id integer, location_id integer);
create table xxgot_scenes_tl (scene_id integer, language text, SCENE_ORDER integer, SCENE_SHORT text, SCENE_SYNOPSIS text, SCENE_TRANSCRIPT text);
create table xxgot_scene_characters (scene_id integer, character_id integer, MAIN_CHARCTER integer, DEAD integer);
create table xxgot_books (ID integer primary key, BOOK_NAME text, RELEASE_DATE text, SUMMARY text);
create table xxgot_chapters (id integer primary key, book_id integer, location_id integer, CHAPTER_ORDER integer, CHAPTER_NAME text, CHAPTER_CHRONOLOGY text, SHORT_SYNOPSIS text, FULL_SYNOPSIS text);
create table xxgot_chapter_characters (chapter_id integer, character_id integer, MAIN_CHARACTER integer, DEAD integer);

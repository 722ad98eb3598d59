-- A few invented rows, so that every job has something to show.
insert into xxgot_towns values
 (1, 'HAR', 'Castle', 0, 1, 0.5, 2, 0),
 (2, 'SAL', 'City', 0, 1.5, -1, 1, 0),
 (3, 'BRA', 'Town', 0, 1, 1, -2, 0),
 (4, 'CAI', 'Ruins', 0, 1, -1.2, -2.5, 0),
 (5, 'FEN', 'Village', 0, 1, 1.2, 0.5, 0),
 (6, 'TID', 'Holdfast', 1, 1, -1.2, 2.2, 0),
 (7, 'LOS', 'Village', 0, 1, null, null, null);
insert into xxgot_towns_tl values
 ('HAR', 'English', 'Harrowgate', 'A grey castle over the northern pass.'),
 ('HAR', 'Spanish', 'Harrowgate', 'Un castillo gris sobre el paso del norte.'),
 ('SAL', 'English', 'Saltmere', 'The salt city by the inland sea.'),
 ('BRA', 'English', 'Brackenford', 'A market town at the river crossing.'),
 ('CAI', 'English', 'Old Cairnhold', 'Broken walls from an older age.'),
 ('FEN', 'English', 'Fennick', 'A fishing village among the reeds.'),
 ('TID', 'English', 'Tidewatch', 'A watch fort that grew into a city.'),
 ('LOS', 'English', 'Lostwick', 'A village no map agrees on.');
insert into xxgot_areas values
 ('GRE', 'Forest', -8, 5, 0, 10, 'Serif', 'SerifOutline', 0, 0.2),
 ('SEA', 'Sea', 10, -8, 0, 20, 'Serif', 'SerifOutline', 15, 0.1),
 ('ASH', 'Mountains', 0, -1, 0, 12, 'Serif', 'SerifOutline', -10, 0.15),
 ('MIR', 'Swamp', 6, 6, 0, 6, 'Serif', 'SerifOutline', 0, 0);
insert into xxgot_areas_tl values
 ('GRE', 'English', 'The Greywood', 'Old trees where the roads give out.'),
 ('SEA', 'English', 'Sea of Murmurs', 'A still sea that carries voices far.'),
 ('ASH', 'English', 'Ashen Hills', 'Bare hills under a pale sky.'),
 ('MIR', 'English', 'Mirelow', 'A small marsh of slow water.');
insert into xxgot_characters values
 (0, 'Someone', null, null),
 (1, 'Edric Vane', 'edric', 'Tom Ashby'),
 (2, 'Maren Holt', 'maren', 'Lia Brenner'),
 (3, 'Osric the Grey', 'unknown', null),
 (4, 'Tamsin Reed', null, null),
 (5, 'Corwin Dale', 'corwin', 'Sam Ortiz');
insert into xxgot_characters_tl values
 (0, 'English', 'Nobody knows.', null, 'A voice in the dark.', ''),
 (1, 'English', 'Lord of Harrowgate.', 'https://wiki.example/Edric_Vane', 'The stern lord of Harrowgate.', 'He held the pass for twenty winters.'),
 (2, 'English', 'Captain of Saltmere.', 'https://wiki.example/Maren_Holt', 'Captain of the Saltmere guard.', 'She rose from the docks to the walls.'),
 (3, 'English', 'A wandering teller.', 'https://wiki.example/Osric', 'An old man with many tales.', 'No one knows where he came from.'),
 (4, 'English', 'A reed cutter.', 'https://wiki.example/Tamsin_Reed', 'A reed cutter of Fennick.', 'She saw the boats burn.'),
 (5, 'English', 'A hedge knight.', 'https://wiki.example/Corwin_Dale', 'A knight without a lord.', 'He sold his sword in three wars.');
-- Twenty more, so that the character list is long enough to collapse and expand entries on scrolling.
insert into xxgot_characters select 5 + n, 'Soldier ' || n, 'soldier', null from (with recursive c(n) as (select 1 union all select n + 1 from c where n < 20) select n from c);
insert into xxgot_characters_tl select 5 + n, 'English', 'A soldier of Saltmere.', null, 'One of the guard.', '' from (with recursive c(n) as (select 1 union all select n + 1 from c where n < 20) select n from c);
insert into xxgot_characters_quotes values
 (1, 1, 2, 'Hold the gate until dawn.', 'Season 1, Episode 1'),
 (1, 1, null, 'The pass is mine to keep.', 'Season 1, Episode 2'),
 (1, 4, 0, 'Who walks the reeds at night?', 'The Salt Crown');
insert into xxgot_locations values
 (1, 'Harrowgate', 0.5, 2, 0),
 (2, 'Saltmere', -1, 1, 0),
 (3, 'Brackenford', 1, -2, 0);
insert into xxgot_seasons values (1, '1', 2031, 's1'), (2, '2', 2032, 's2');
insert into xxgot_seasons_tl values (1, 'English', 'The first season.'), (2, 'English', 'The second season.');
insert into xxgot_episodes values (1, 1, 1, 'e1', '2031-04-01'), (2, 1, 2, 'e2', '2031-04-08'), (3, 2, 1, 'e3', '2032-04-01');
insert into xxgot_episodes_tl values
 (1, 'English', 'The Grey Pass', 'Edric holds the pass.'),
 (2, 'English', 'Salt and Iron', 'Maren returns to Saltmere.'),
 (3, 'English', 'Reeds', 'A quiet start.');
insert into xxgot_scenes values (1, 1, 1), (2, 1, 2), (3, 1, 1), (4, 2, 2);
insert into xxgot_scenes_tl values
 (1, 'English', 1, 'Edric at the gate.', 'Edric and Maren meet at the gate of Harrowgate.', 'EDRIC: Hold the gate.'),
 (2, 'English', 2, 'Saltmere burns.', 'Fire spreads through the docks of Saltmere.', null),
 (3, 'English', 3, 'A knight falls.', 'Corwin falls defending the gate.', 'CORWIN: Go!'),
 (4, 'English', 1, 'Maren alone.', 'Maren walks the walls of Saltmere.', 'MAREN: Quiet.');
insert into xxgot_scene_characters values
 (1, 1, 1, 0), (1, 2, 1, 0), (1, 3, 0, 0),
 (2, 1, 1, 0), (2, 4, 0, 1),
 (3, 5, 1, 1), (3, 2, 0, 0),
 (4, 2, 1, 0);
insert into xxgot_books values (1, 'The Salt Crown', '2029', 'A tale of the salt cities.');
insert into xxgot_chapters values
 (1, 1, 3, 1, 'Prologue', 'Year 1', 'A stranger at the ford.', 'A stranger crosses the ford at Brackenford at night.'),
 (2, 1, 1, 2, 'Edric I', 'Year 2', 'The pass in winter.', 'Edric rides out to the snowbound pass.');
insert into xxgot_chapter_characters values (1, 3, 1, 0), (1, 4, 0, 0), (2, 1, 1, 0), (2, 4, 0, 1);

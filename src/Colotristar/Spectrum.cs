/*
 * Cycles through a fixed table of colors as game time passes, stepping to the next table entry
 * several times per second and wrapping back to the start after the last one. The constructor
 * fills the table once per instance. Update adds scaled elapsed seconds to a single static
 * counter, and CurrentColor truncates that counter and wraps it by the table length to pick an
 * entry. Because the counter is static, every Spectrum instance reads and advances the same
 * position, so updating two instances each frame doubles the speed for both. Reading CurrentColor
 * before any Update returns the first entry, since the counter starts at 0.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Colotristar
{   
    /// <summary>
    /// Holds its color table per instance but shares its position with every other instance. Colors
    /// come back as Vector3 with each component in 0 to 1, the range XNA expects when a Color is
    /// built from a Vector3.
    /// </summary>
    public class Spectrum
    {
        /// <summary>
        /// Position in the table, counted in entries rather than seconds: it grows by 7 for every
        /// second of game time and is never reset or wrapped here, so the modulo in CurrentColor
        /// does all the wrapping. Being static, it belongs to the type, starts at 0 once, and is
        /// advanced by Update on any instance.
        /// </summary>
        private static float progress;
        /// <summary>
        /// Ordered color table that CurrentColor walks by index, so entry order is the display
        /// order. It is filled only in the constructor and not changed afterwards, so its Count of
        /// 450 entries fixes the length of one cycle.
        /// </summary>
        private List<Vector3> list = new List<Vector3>();

        /// <summary>
        /// Builds the table by appending each entry in sequence, so an entry's index is its
        /// position in this sequence. Inserting or removing a line shifts the color at every later
        /// index, changes the cycle length, and alters how long one full pass takes.
        /// </summary>
        public Spectrum()
        {
            #region list
            // Each entry is written as 0–255 channel values and divided by 255, which divides
            // every component, to give 0–1 components. For this first entry (index 0) that is
            // 233/255 ≈ 0.914, 208/255 ≈ 0.816 and 102/255 = 0.4.
            list.Add(new Vector3(233, 208, 102)/255);
            list.Add(new Vector3(233, 207, 103)/255);
            list.Add(new Vector3(232, 208, 103)/255);
            list.Add(new Vector3(231, 208, 103)/255);
            list.Add(new Vector3(231, 207, 104)/255);
            // This entry and the next are identical, so that color stays on screen for two steps,
            // about 2/7 ≈ 0.29 s at 7 steps per second, instead of one. Other repeated neighbors
            // in the table behave the same way.
            list.Add(new Vector3(230, 207, 105)/255);
            list.Add(new Vector3(230, 207, 105)/255);
            list.Add(new Vector3(229, 207, 106)/255);
            list.Add(new Vector3(228, 206, 107)/255);
            list.Add(new Vector3(227, 206, 107)/255);
            list.Add(new Vector3(227, 206, 108)/255);
            list.Add(new Vector3(227, 205, 109)/255);
            list.Add(new Vector3(226, 205, 109)/255);
            list.Add(new Vector3(225, 204, 110)/255);
            list.Add(new Vector3(225, 205, 111)/255);
            list.Add(new Vector3(224, 204, 111)/255);
            list.Add(new Vector3(223, 203, 112)/255);
            list.Add(new Vector3(222, 203, 113)/255);
            list.Add(new Vector3(221, 203, 114)/255);
            list.Add(new Vector3(220, 202, 114)/255);
            list.Add(new Vector3(220, 202, 115)/255);
            list.Add(new Vector3(219, 202, 116)/255);
            list.Add(new Vector3(218, 202, 117)/255);
            list.Add(new Vector3(217, 201, 118)/255);
            list.Add(new Vector3(216, 201, 119)/255);
            list.Add(new Vector3(215, 201, 120)/255);
            list.Add(new Vector3(214, 201, 121)/255);
            list.Add(new Vector3(213, 200, 122)/255);
            list.Add(new Vector3(212, 200, 122)/255);
            list.Add(new Vector3(211, 199, 123)/255);
            list.Add(new Vector3(210, 199, 125)/255);
            list.Add(new Vector3(209, 198, 126)/255);
            list.Add(new Vector3(209, 199, 127)/255);
            list.Add(new Vector3(208, 197, 128)/255);
            list.Add(new Vector3(207, 198, 129)/255);
            list.Add(new Vector3(205, 197, 129)/255);
            list.Add(new Vector3(205, 196, 131)/255);
            list.Add(new Vector3(203, 196, 132)/255);
            list.Add(new Vector3(202, 195, 133)/255);
            list.Add(new Vector3(202, 195, 134)/255);
            list.Add(new Vector3(200, 195, 135)/255);
            list.Add(new Vector3(199, 194, 136)/255);
            list.Add(new Vector3(198, 194, 137)/255);
            list.Add(new Vector3(197, 194, 138)/255);
            list.Add(new Vector3(196, 193, 140)/255);
            list.Add(new Vector3(195, 192, 141)/255);
            list.Add(new Vector3(194, 192, 141)/255);
            list.Add(new Vector3(193, 191, 143)/255);
            list.Add(new Vector3(192, 191, 143)/255);
            list.Add(new Vector3(190, 191, 145)/255);
            list.Add(new Vector3(189, 191, 146)/255);
            list.Add(new Vector3(188, 190, 147)/255);
            list.Add(new Vector3(187, 189, 148)/255);
            list.Add(new Vector3(186, 189, 149)/255);
            list.Add(new Vector3(185, 189, 151)/255);
            list.Add(new Vector3(183, 188, 152)/255);
            list.Add(new Vector3(182, 187, 153)/255);
            list.Add(new Vector3(181, 187, 154)/255);
            list.Add(new Vector3(180, 187, 155)/255);
            list.Add(new Vector3(179, 186, 157)/255);
            list.Add(new Vector3(177, 185, 158)/255);
            list.Add(new Vector3(176, 185, 159)/255);
            list.Add(new Vector3(175, 185, 161)/255);
            list.Add(new Vector3(174, 184, 161)/255);
            list.Add(new Vector3(173, 184, 162)/255);
            list.Add(new Vector3(171, 183, 164)/255);
            list.Add(new Vector3(171, 183, 165)/255);
            list.Add(new Vector3(169, 182, 167)/255);
            list.Add(new Vector3(168, 182, 168)/255);
            list.Add(new Vector3(167, 182, 169)/255);
            list.Add(new Vector3(166, 181, 170)/255);
            list.Add(new Vector3(164, 180, 171)/255);
            list.Add(new Vector3(163, 180, 172)/255);
            list.Add(new Vector3(162, 180, 174)/255);
            list.Add(new Vector3(160, 179, 175)/255);
            list.Add(new Vector3(159, 178, 176)/255);
            list.Add(new Vector3(158, 178, 177)/255);
            list.Add(new Vector3(158, 177, 178)/255);
            list.Add(new Vector3(156, 177, 180)/255);
            list.Add(new Vector3(155, 177, 181)/255);
            list.Add(new Vector3(154, 176, 181)/255);
            list.Add(new Vector3(153, 176, 183)/255);
            list.Add(new Vector3(152, 175, 184)/255);
            list.Add(new Vector3(150, 174, 186)/255);
            list.Add(new Vector3(149, 174, 187)/255);
            list.Add(new Vector3(148, 174, 187)/255);
            list.Add(new Vector3(147, 173, 189)/255);
            list.Add(new Vector3(146, 173, 190)/255);
            list.Add(new Vector3(145, 173, 191)/255);
            list.Add(new Vector3(143, 172, 192)/255);
            list.Add(new Vector3(143, 171, 194)/255);
            list.Add(new Vector3(141, 170, 195)/255);
            list.Add(new Vector3(140, 170, 196)/255);
            list.Add(new Vector3(139, 170, 197)/255);
            list.Add(new Vector3(138, 170, 198)/255);
            list.Add(new Vector3(137, 170, 199)/255);
            list.Add(new Vector3(136, 168, 200)/255);
            list.Add(new Vector3(134, 169, 201)/255);
            list.Add(new Vector3(133, 168, 202)/255);
            list.Add(new Vector3(133, 167, 203)/255);
            list.Add(new Vector3(132, 167, 205)/255);
            list.Add(new Vector3(130, 166, 206)/255);
            list.Add(new Vector3(130, 166, 206)/255);
            list.Add(new Vector3(128, 165, 207)/255);
            list.Add(new Vector3(127, 165, 209)/255);
            list.Add(new Vector3(126, 165, 209)/255);
            list.Add(new Vector3(125, 164, 210)/255);
            list.Add(new Vector3(124, 164, 211)/255);
            list.Add(new Vector3(123, 163, 213)/255);
            list.Add(new Vector3(123, 163, 213)/255);
            list.Add(new Vector3(122, 163, 214)/255);
            list.Add(new Vector3(121, 163, 216)/255);
            list.Add(new Vector3(120, 162, 217)/255);
            list.Add(new Vector3(119, 162, 218)/255);
            list.Add(new Vector3(118, 161, 218)/255);
            list.Add(new Vector3(117, 161, 219)/255);
            list.Add(new Vector3(116, 160, 220)/255);
            list.Add(new Vector3(115, 160, 220)/255);
            list.Add(new Vector3(115, 160, 221)/255);
            list.Add(new Vector3(113, 159, 222)/255);
            list.Add(new Vector3(113, 159, 223)/255);
            list.Add(new Vector3(112, 159, 223)/255);
            list.Add(new Vector3(111, 159, 224)/255);
            list.Add(new Vector3(111, 159, 225)/255);
            list.Add(new Vector3(110, 158, 226)/255);
            list.Add(new Vector3(109, 158, 227)/255);
            list.Add(new Vector3(109, 158, 227)/255);
            list.Add(new Vector3(107, 157, 229)/255);
            list.Add(new Vector3(107, 157, 229)/255);
            list.Add(new Vector3(107, 157, 229)/255);
            list.Add(new Vector3(106, 157, 230)/255);
            list.Add(new Vector3(105, 157, 231)/255);
            list.Add(new Vector3(105, 156, 231)/255);
            list.Add(new Vector3(104, 156, 232)/255);
            list.Add(new Vector3(104, 155, 232)/255);
            list.Add(new Vector3(103, 156, 233)/255);
            list.Add(new Vector3(102, 155, 234)/255);
            list.Add(new Vector3(102, 156, 232)/255);
            list.Add(new Vector3(102, 157, 232)/255);
            list.Add(new Vector3(102, 157, 231)/255);
            list.Add(new Vector3(102, 157, 230)/255);
            list.Add(new Vector3(102, 158, 229)/255);
            list.Add(new Vector3(102, 158, 229)/255);
            list.Add(new Vector3(102, 158, 228)/255);
            list.Add(new Vector3(102, 159, 227)/255);
            list.Add(new Vector3(102, 160, 226)/255);
            list.Add(new Vector3(102, 160, 226)/255);
            list.Add(new Vector3(102, 161, 224)/255);
            list.Add(new Vector3(102, 161, 224)/255);
            list.Add(new Vector3(102, 162, 223)/255);
            list.Add(new Vector3(102, 162, 222)/255);
            list.Add(new Vector3(102, 163, 221)/255);
            list.Add(new Vector3(102, 163, 220)/255);
            list.Add(new Vector3(102, 164, 219)/255);
            list.Add(new Vector3(102, 165, 218)/255);
            list.Add(new Vector3(102, 165, 217)/255);
            list.Add(new Vector3(102, 166, 216)/255);
            list.Add(new Vector3(102, 166, 215)/255);
            list.Add(new Vector3(102, 167, 214)/255);
            list.Add(new Vector3(102, 167, 213)/255);
            list.Add(new Vector3(102, 168, 211)/255);
            list.Add(new Vector3(102, 169, 210)/255);
            list.Add(new Vector3(102, 170, 209)/255);
            list.Add(new Vector3(102, 170, 208)/255);
            list.Add(new Vector3(102, 170, 208)/255);
            list.Add(new Vector3(102, 171, 206)/255);
            list.Add(new Vector3(102, 172, 205)/255);
            list.Add(new Vector3(102, 173, 204)/255);
            list.Add(new Vector3(102, 174, 203)/255);
            list.Add(new Vector3(102, 174, 201)/255);
            list.Add(new Vector3(102, 175, 200)/255);
            list.Add(new Vector3(102, 176, 198)/255);
            list.Add(new Vector3(102, 177, 198)/255);
            list.Add(new Vector3(102, 178, 196)/255);
            list.Add(new Vector3(102, 178, 195)/255);
            list.Add(new Vector3(102, 179, 193)/255);
            list.Add(new Vector3(102, 179, 193)/255);
            list.Add(new Vector3(102, 180, 191)/255);
            list.Add(new Vector3(102, 182, 190)/255);
            list.Add(new Vector3(102, 182, 188)/255);
            list.Add(new Vector3(102, 183, 187)/255);
            list.Add(new Vector3(102, 184, 185)/255);
            list.Add(new Vector3(102, 185, 185)/255);
            list.Add(new Vector3(102, 185, 183)/255);
            list.Add(new Vector3(102, 186, 181)/255);
            list.Add(new Vector3(102, 187, 181)/255);
            list.Add(new Vector3(102, 187, 179)/255);
            list.Add(new Vector3(102, 189, 178)/255);
            list.Add(new Vector3(102, 189, 176)/255);
            list.Add(new Vector3(102, 190, 175)/255);
            list.Add(new Vector3(102, 191, 173)/255);
            list.Add(new Vector3(102, 192, 172)/255);
            list.Add(new Vector3(102, 193, 171)/255);
            list.Add(new Vector3(102, 193, 169)/255);
            list.Add(new Vector3(102, 194, 168)/255);
            list.Add(new Vector3(102, 195, 167)/255);
            list.Add(new Vector3(102, 196, 165)/255);
            list.Add(new Vector3(102, 197, 164)/255);
            list.Add(new Vector3(102, 197, 162)/255);
            list.Add(new Vector3(102, 198, 161)/255);
            list.Add(new Vector3(102, 199, 159)/255);
            list.Add(new Vector3(102, 200, 158)/255);
            list.Add(new Vector3(102, 200, 157)/255);
            list.Add(new Vector3(102, 202, 156)/255);
            list.Add(new Vector3(102, 202, 154)/255);
            list.Add(new Vector3(102, 202, 153)/255);
            list.Add(new Vector3(102, 204, 152)/255);
            list.Add(new Vector3(102, 205, 150)/255);
            list.Add(new Vector3(102, 205, 149)/255);
            list.Add(new Vector3(102, 206, 147)/255);
            list.Add(new Vector3(102, 207, 146)/255);
            list.Add(new Vector3(102, 208, 145)/255);
            list.Add(new Vector3(102, 209, 143)/255);
            list.Add(new Vector3(102, 209, 142)/255);
            list.Add(new Vector3(102, 210, 141)/255);
            list.Add(new Vector3(102, 211, 140)/255);
            list.Add(new Vector3(102, 211, 139)/255);
            list.Add(new Vector3(102, 213, 138)/255);
            list.Add(new Vector3(102, 213, 136)/255);
            list.Add(new Vector3(102, 214, 135)/255);
            list.Add(new Vector3(102, 214, 133)/255);
            list.Add(new Vector3(102, 215, 132)/255);
            list.Add(new Vector3(102, 215, 131)/255);
            list.Add(new Vector3(102, 216, 130)/255);
            list.Add(new Vector3(102, 217, 129)/255);
            list.Add(new Vector3(102, 218, 128)/255);
            list.Add(new Vector3(102, 219, 127)/255);
            list.Add(new Vector3(102, 219, 125)/255);
            list.Add(new Vector3(102, 220, 124)/255);
            list.Add(new Vector3(102, 221, 123)/255);
            list.Add(new Vector3(102, 221, 122)/255);
            list.Add(new Vector3(102, 221, 121)/255);
            list.Add(new Vector3(102, 223, 120)/255);
            list.Add(new Vector3(102, 223, 119)/255);
            list.Add(new Vector3(102, 223, 118)/255);
            list.Add(new Vector3(102, 224, 117)/255);
            list.Add(new Vector3(102, 225, 116)/255);
            list.Add(new Vector3(102, 225, 115)/255);
            list.Add(new Vector3(102, 226, 114)/255);
            list.Add(new Vector3(102, 226, 113)/255);
            list.Add(new Vector3(102, 227, 112)/255);
            list.Add(new Vector3(102, 228, 111)/255);
            list.Add(new Vector3(102, 228, 111)/255);
            list.Add(new Vector3(102, 229, 110)/255);
            list.Add(new Vector3(102, 229, 108)/255);
            list.Add(new Vector3(102, 229, 108)/255);
            list.Add(new Vector3(102, 230, 108)/255);
            list.Add(new Vector3(102, 230, 106)/255);
            list.Add(new Vector3(102, 231, 105)/255);
            list.Add(new Vector3(102, 231, 106)/255);
            list.Add(new Vector3(102, 232, 104)/255);
            list.Add(new Vector3(102, 232, 104)/255);
            list.Add(new Vector3(102, 233, 103)/255);
            list.Add(new Vector3(102, 233, 103)/255);
            list.Add(new Vector3(102, 233, 102)/255);
            list.Add(new Vector3(103, 232, 102)/255);
            list.Add(new Vector3(103, 231, 102)/255);
            list.Add(new Vector3(104, 231, 102)/255);
            list.Add(new Vector3(105, 231, 102)/255);
            list.Add(new Vector3(105, 229, 102)/255);
            list.Add(new Vector3(107, 229, 102)/255);
            list.Add(new Vector3(107, 228, 102)/255);
            list.Add(new Vector3(107, 227, 102)/255);
            list.Add(new Vector3(109, 226, 102)/255);
            list.Add(new Vector3(110, 225, 102)/255);
            list.Add(new Vector3(110, 225, 102)/255);
            list.Add(new Vector3(111, 223, 102)/255);
            list.Add(new Vector3(112, 223, 102)/255);
            list.Add(new Vector3(113, 222, 102)/255);
            list.Add(new Vector3(114, 221, 102)/255);
            list.Add(new Vector3(115, 220, 102)/255);
            list.Add(new Vector3(116, 218, 102)/255);
            list.Add(new Vector3(117, 218, 102)/255);
            list.Add(new Vector3(118, 216, 102)/255);
            list.Add(new Vector3(119, 215, 102)/255);
            list.Add(new Vector3(120, 215, 102)/255);
            list.Add(new Vector3(121, 213, 102)/255);
            list.Add(new Vector3(123, 212, 102)/255);
            list.Add(new Vector3(124, 211, 101)/255);
            list.Add(new Vector3(125, 210, 101)/255);
            list.Add(new Vector3(126, 208, 102)/255);
            list.Add(new Vector3(127, 208, 102)/255);
            list.Add(new Vector3(128, 206, 102)/255);
            list.Add(new Vector3(129, 205, 102)/255);
            list.Add(new Vector3(132, 203, 102)/255);
            list.Add(new Vector3(132, 202, 102)/255);
            list.Add(new Vector3(133, 202, 102)/255);
            list.Add(new Vector3(135, 200, 102)/255);
            list.Add(new Vector3(136, 198, 101)/255);
            list.Add(new Vector3(137, 197, 102)/255);
            list.Add(new Vector3(139, 196, 102)/255);
            list.Add(new Vector3(140, 194, 102)/255);
            list.Add(new Vector3(142, 193, 102)/255);
            list.Add(new Vector3(144, 191, 102)/255);
            list.Add(new Vector3(144, 190, 102)/255);
            list.Add(new Vector3(146, 189, 102)/255);
            list.Add(new Vector3(147, 188, 102)/255);
            list.Add(new Vector3(149, 186, 101)/255);
            list.Add(new Vector3(150, 185, 101)/255);
            list.Add(new Vector3(152, 183, 102)/255);
            list.Add(new Vector3(153, 182, 102)/255);
            list.Add(new Vector3(155, 180, 101)/255);
            list.Add(new Vector3(155, 179, 101)/255);
            list.Add(new Vector3(158, 177, 102)/255);
            list.Add(new Vector3(159, 176, 101)/255);
            list.Add(new Vector3(160, 174, 101)/255);
            list.Add(new Vector3(161, 173, 102)/255);
            list.Add(new Vector3(163, 172, 101)/255);
            list.Add(new Vector3(164, 170, 101)/255);
            list.Add(new Vector3(166, 168, 101)/255);
            list.Add(new Vector3(167, 167, 101)/255);
            list.Add(new Vector3(169, 166, 102)/255);
            list.Add(new Vector3(170, 164, 102)/255);
            list.Add(new Vector3(172, 163, 102)/255);
            list.Add(new Vector3(173, 161, 102)/255);
            list.Add(new Vector3(174, 160, 101)/255);
            list.Add(new Vector3(177, 159, 102)/255);
            list.Add(new Vector3(177, 157, 101)/255);
            list.Add(new Vector3(179, 155, 101)/255);
            list.Add(new Vector3(181, 154, 102)/255);
            list.Add(new Vector3(182, 152, 101)/255);
            list.Add(new Vector3(183, 151, 101)/255);
            list.Add(new Vector3(185, 149, 101)/255);
            list.Add(new Vector3(187, 148, 102)/255);
            list.Add(new Vector3(188, 147, 102)/255);
            list.Add(new Vector3(190, 145, 102)/255);
            list.Add(new Vector3(191, 144, 102)/255);
            list.Add(new Vector3(192, 143, 101)/255);
            list.Add(new Vector3(193, 141, 102)/255);
            list.Add(new Vector3(195, 140, 101)/255);
            list.Add(new Vector3(196, 138, 102)/255);
            list.Add(new Vector3(198, 137, 101)/255);
            list.Add(new Vector3(198, 136, 102)/255);
            list.Add(new Vector3(200, 134, 102)/255);
            list.Add(new Vector3(201, 133, 102)/255);
            list.Add(new Vector3(203, 131, 101)/255);
            list.Add(new Vector3(204, 130, 101)/255);
            list.Add(new Vector3(205, 129, 102)/255);
            list.Add(new Vector3(207, 128, 101)/255);
            list.Add(new Vector3(208, 127, 102)/255);
            list.Add(new Vector3(209, 125, 101)/255);
            list.Add(new Vector3(210, 124, 101)/255);
            list.Add(new Vector3(211, 123, 102)/255);
            list.Add(new Vector3(213, 121, 101)/255);
            list.Add(new Vector3(214, 121, 101)/255);
            list.Add(new Vector3(215, 120, 101)/255);
            list.Add(new Vector3(216, 118, 101)/255);
            list.Add(new Vector3(217, 117, 101)/255);
            list.Add(new Vector3(217, 116, 101)/255);
            list.Add(new Vector3(219, 115, 101)/255);
            list.Add(new Vector3(220, 114, 101)/255);
            list.Add(new Vector3(221, 113, 101)/255);
            list.Add(new Vector3(222, 112, 101)/255);
            list.Add(new Vector3(223, 111, 101)/255);
            list.Add(new Vector3(224, 110, 102)/255);
            list.Add(new Vector3(225, 109, 101)/255);
            list.Add(new Vector3(226, 108, 101)/255);
            list.Add(new Vector3(227, 108, 101)/255);
            list.Add(new Vector3(227, 107, 101)/255);
            list.Add(new Vector3(228, 105, 101)/255);
            list.Add(new Vector3(229, 105, 101)/255);
            list.Add(new Vector3(229, 104, 101)/255);
            list.Add(new Vector3(230, 104, 101)/255);
            list.Add(new Vector3(231, 103, 101)/255);
            list.Add(new Vector3(231, 102, 101)/255);
            list.Add(new Vector3(233, 102, 101)/255);
            // Neighboring entries mostly differ by only a few units per channel, so each step is a
            // small change. This step raises the second channel from 102 to 105 in one entry.
            list.Add(new Vector3(233, 105, 101)/255);
            list.Add(new Vector3(233, 105, 101)/255);
            list.Add(new Vector3(233, 106, 101)/255);
            list.Add(new Vector3(233, 107, 101)/255);
            list.Add(new Vector3(233, 108, 101)/255);
            list.Add(new Vector3(233, 108, 101)/255);
            list.Add(new Vector3(233, 110, 101)/255);
            list.Add(new Vector3(233, 111, 101)/255);
            list.Add(new Vector3(233, 112, 101)/255);
            list.Add(new Vector3(233, 113, 101)/255);
            list.Add(new Vector3(233, 114, 101)/255);
            list.Add(new Vector3(233, 115, 101)/255);
            list.Add(new Vector3(233, 117, 101)/255);
            list.Add(new Vector3(233, 118, 101)/255);
            list.Add(new Vector3(233, 118, 101)/255);
            list.Add(new Vector3(233, 120, 101)/255);
            list.Add(new Vector3(233, 121, 101)/255);
            list.Add(new Vector3(233, 122, 101)/255);
            list.Add(new Vector3(233, 123, 101)/255);
            list.Add(new Vector3(233, 125, 101)/255);
            list.Add(new Vector3(233, 127, 102)/255);
            list.Add(new Vector3(233, 128, 101)/255);
            list.Add(new Vector3(233, 129, 101)/255);
            list.Add(new Vector3(233, 130, 101)/255);
            list.Add(new Vector3(233, 132, 101)/255);
            list.Add(new Vector3(233, 134, 101)/255);
            list.Add(new Vector3(233, 135, 101)/255);
            list.Add(new Vector3(233, 136, 101)/255);
            list.Add(new Vector3(233, 138, 101)/255);
            list.Add(new Vector3(233, 139, 101)/255);
            list.Add(new Vector3(233, 141, 102)/255);
            list.Add(new Vector3(233, 141, 102)/255);
            list.Add(new Vector3(233, 143, 101)/255);
            list.Add(new Vector3(233, 145, 102)/255);
            list.Add(new Vector3(233, 146, 101)/255);
            list.Add(new Vector3(233, 148, 101)/255);
            list.Add(new Vector3(233, 149, 102)/255);
            list.Add(new Vector3(233, 150, 102)/255);
            list.Add(new Vector3(233, 152, 101)/255);
            list.Add(new Vector3(233, 154, 102)/255);
            list.Add(new Vector3(233, 155, 101)/255);
            list.Add(new Vector3(233, 157, 101)/255);
            list.Add(new Vector3(233, 158, 102)/255);
            list.Add(new Vector3(233, 160, 102)/255);
            list.Add(new Vector3(233, 162, 101)/255);
            list.Add(new Vector3(233, 163, 102)/255);
            list.Add(new Vector3(233, 165, 102)/255);
            list.Add(new Vector3(233, 165, 101)/255);
            list.Add(new Vector3(233, 167, 101)/255);
            list.Add(new Vector3(233, 169, 102)/255);
            list.Add(new Vector3(233, 170, 102)/255);
            list.Add(new Vector3(233, 172, 102)/255);
            list.Add(new Vector3(233, 173, 101)/255);
            list.Add(new Vector3(233, 174, 102)/255);
            list.Add(new Vector3(233, 176, 102)/255);
            list.Add(new Vector3(233, 177, 102)/255);
            list.Add(new Vector3(233, 179, 102)/255);
            list.Add(new Vector3(233, 180, 102)/255);
            list.Add(new Vector3(233, 181, 102)/255);
            list.Add(new Vector3(233, 183, 102)/255);
            list.Add(new Vector3(233, 183, 102)/255);
            list.Add(new Vector3(233, 186, 102)/255);
            list.Add(new Vector3(233, 186, 101)/255);
            list.Add(new Vector3(233, 188, 102)/255);
            list.Add(new Vector3(233, 189, 102)/255);
            list.Add(new Vector3(233, 190, 101)/255);
            list.Add(new Vector3(233, 191, 102)/255);
            list.Add(new Vector3(233, 193, 102)/255);
            list.Add(new Vector3(233, 194, 102)/255);
            list.Add(new Vector3(233, 195, 102)/255);
            list.Add(new Vector3(233, 196, 102)/255);
            list.Add(new Vector3(233, 197, 102)/255);
            list.Add(new Vector3(233, 198, 102)/255);
            list.Add(new Vector3(233, 199, 101)/255);
            list.Add(new Vector3(233, 200, 102)/255);
            list.Add(new Vector3(233, 201, 102)/255);
            list.Add(new Vector3(233, 202, 102)/255);
            list.Add(new Vector3(233, 203, 102)/255);
            list.Add(new Vector3(233, 204, 102)/255);
            list.Add(new Vector3(233, 204, 102)/255);
            list.Add(new Vector3(233, 205, 101)/255);
            list.Add(new Vector3(233, 206, 102)/255);
            list.Add(new Vector3(233, 207, 102)/255);
            // The last entry, index 449, is (233, 207, 102), one unit off the first entry (233,
            // 208, 102). The wrap from index 449 back to 0 therefore changes the color by about as
            // little as an ordinary step. Adding, removing or reordering entries at either end
            // changes that join.
            list.Add(new Vector3(233, 207, 102)/255);
            #endregion
        }

        /// <summary>
        /// Advances the shared position by elapsed game time rather than by frame count, so the
        /// stepping rate does not depend on how many frames run per second. The rate stays at 7
        /// entries per second only if Update is called once per frame in total across all
        /// instances. Each extra call per frame, on this instance or another, adds another 7
        /// entries per second.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // At 60 frames per second ElapsedGameTime is about 0.0167 s, so each call adds about
            // 0.117 and progress reaches about 7 after 60 calls, seven entries on. A full pass
            // over the 450 entries takes 450 / 7 ≈ 64.3 seconds.
            progress += 7 * (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        /// <summary>
        /// Reads the shared position without changing it. It can be read any number of times per
        /// frame and gives the same entry until the next Update moves progress past another whole
        /// number.
        /// </summary>
        public Vector3 CurrentColor
        {
            get
            {
                // The cast binds tighter than %, so progress is first truncated toward zero and
                // then wrapped by the table length. For example, progress 903.6 becomes 903, and
                // 903 % 450 = 3, the fourth entry. No blending happens between entries, so the
                // color jumps straight to the next entry whenever the integer part of progress
                // changes.
                int i = (int)progress % list.Count;
                // Vector3 is a struct, so the caller receives its own copy and changing it leaves
                // the table entry as it was.
                return list[i];
            }
        }
    }
}

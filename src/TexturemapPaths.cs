/*
 * Builds two in-memory lookup tables that map material-name strings to a small record holding
 * image file names, a folder value and a pair of integer sizes. The constructor fills both tables
 * from string literals, with no file access, so lookups only work once an instance exists. Callers
 * read the tables through the two public dictionary fields and must match a material name exactly.
 * Because of that, name variants such as a comma form and a dash form each need their own entry.
 * The second table is kept apart from the first and receives a single entry.
 */
using System;
using System.Xml.Schema;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace OctaneRenderPlugin
{
	/// <summary>
	/// The data is instance state, so each new TexturemapPaths builds its own copy of both tables.
	/// Callers that share one instance also share any entries they add or change through the public
	/// fields.
	/// </summary>
	public class TexturemapPaths
	{
		/// <summary>
		/// Keys use the default string comparer, so matching is case-sensitive and exact on spaces
		/// and punctuation. "Linen, White" and "Linen - White" are separate keys even though they
		/// carry the same values. Reading a missing key through the indexer throws
		/// KeyNotFoundException, while TryGetValue returns false and a default TexturemapArray.
		/// </summary>
		public Dictionary<string, TexturemapArray> texturemapPaths = new Dictionary<string, TexturemapArray>();
		/// <summary>
		/// A second table of the same shape, filled separately from the first. A name stored in one
		/// is not found by looking in the other, so callers must choose which table to query.
		/// </summary>
		public Dictionary<string, TexturemapArray> assetTexturemapPaths = new Dictionary<string, TexturemapArray>();

		/// <summary>
		/// This is a value type, so reading an entry out of either dictionary yields a copy.
		/// Changing a field on that copy leaves the stored entry untouched, and the entry must be
		/// reassigned through the indexer to update it. For the same reason, writing a field
		/// directly on the indexer result, such as table[key].width = 5, does not compile.
		/// </summary>
		public struct TexturemapArray
		{
			/// <summary>
			/// Kept as a string rather than a number, so any check against it is a string
			/// comparison. The constructor's table uses the values "1", "2" and "3".
			/// </summary>
			public string texturemapFolder;
			/// <summary>
			/// Holds the main texture image name. In every entry below it is a bare file name with
			/// no directory part, and many entries set it to an empty string.
			/// </summary>
			public string texturemapPath;
			/// <summary>
			/// Several entries reuse the texture file here; for example "Steel" uses Steelplt.png
			/// in both slots. Entries with no file in this slot hold an empty string rather than
			/// null.
			/// </summary>
			public string bumpmapPath;
			/// <summary>
			/// Most entries leave this empty. A few put a file here instead of in the bump slot,
			/// such as "Roofing, Slate" with slate.roof.bump.png.
			/// </summary>
			public string reliefPath;
			/// <summary>
			/// The width and height are stored exactly as given. The table mixes square pairs such
			/// as 254 x 254 with non-square ones such as 550 x 400, so a consumer cannot assume the
			/// two are equal. Nothing checks that they are positive.
			/// </summary>
			public int width;
			public int height;

			/// <summary>
			/// Copies the six arguments straight into the fields with no validation, so null, empty
			/// or negative values are stored as passed. A default(TexturemapArray), such as the one
			/// a failed TryGetValue returns, has null strings and zero sizes. That differs from the
			/// empty strings the table uses for absent files.
			/// </summary>
			public TexturemapArray(string folder, string texturemap, string bumpmap, string reliefpath, int w, int h)
			{
				texturemapFolder = folder;
				texturemapPath = texturemap;
				bumpmapPath = bumpmap;
				reliefPath = reliefpath;
				width = w;
				height = h;
			}
		}

		/// <summary>
		/// Fills both tables with Dictionary.Add, which throws ArgumentException on a repeated key.
		/// Adding a line with a name already present therefore makes construction itself fail
		/// rather than overwrite the earlier value. To change an existing material, edit its line;
		/// to add an alias, use a distinct key. The order of the Add calls has no effect on
		/// lookups.
		/// </summary>
		public TexturemapPaths()
		{
			// The two slab tile keys hold identical values and differ only by the size in the
			// name. A lookup by either returns folder "2", no texture file, TileSquareBump.png as
			// bump and 152 x 152.
			texturemapPaths.Add("Slab, Tiles 25 x 25", new TexturemapArray("2", "", "TileSquareBump.png", "", 152, 152));
			texturemapPaths.Add("Slab, Tiles 15 x 15", new TexturemapArray("2", "", "TileSquareBump.png", "", 152, 152));
			// A full entry traced: "GFRC" gives folder "3", a cast-in-place concrete texture, a
			// gypsum-board bump file and 240 x 240. A lookup for "GFRC - Glass Fiber Reinforced
			// Concrete" further down returns a different record (532.png, no bump, 810 x 810),
			// because keys match only exactly.
			texturemapPaths.Add("GFRC", new TexturemapArray("3", "Concrete.Cast-In-Place.Flat.Polished.Grey.jpg", "Finishes.Gypsum Board.Painted.White.bump.jpg", "", 240, 240));
			texturemapPaths.Add("Concrete, Precast Panels", new TexturemapArray("1", "Concrete.Cast-In-Place.Panels.Reveal.Smooth.jpg", "Concrete.Cast-In-Place.Panels.Reveal.Smooth.bump.jpg", "", 240, 240));
			texturemapPaths.Add("Concrete, Precast", new TexturemapArray("3", "Concrete.Precast Structural Concrete.Smooth.jpg", "", "", 550, 400));
			texturemapPaths.Add("Concrete, Lightweight", new TexturemapArray("3", "Concrete.Cast-In-Place.Flat.Grey.1.jpg", "", "", 550, 400));
			texturemapPaths.Add("Concrete, High Strength", new TexturemapArray("3", "Concrete.Cast-In-Place.Flat.Grey.1.jpg", "", "", 550, 400));
			texturemapPaths.Add("Concrete, Exposed Aggregate", new TexturemapArray("3", "Concrete.Cast-In-Place.Exposed Aggregate.Medium.jpg", "Concrete.Cast-In-Place.Exposed Aggregate.Medium.bump.jpg", "", 480, 480));
			texturemapPaths.Add("Concrete, Cast-in-Place, Gray", new TexturemapArray("3", "Concrete.Cast-In-Place.Flat.Grey.1.jpg", "", "", 550, 400));
			texturemapPaths.Add("Concrete, Broom Finish", new TexturemapArray("3", "Concrete.Cast-In-Place.Flat.Broom.Grey.jpg", "Concrete.Cast-In-Place.Flat.Broom.Grey.bump.jpg", "", 240, 240));
			texturemapPaths.Add("Concrete, Board Formed", new TexturemapArray("3", "Concrete.Cast-in-Place.Formwork.Wood.Boards.jpg", "Concrete.Cast-in-Place.Formwork.Wood.Boards.bump.jpg", "", 760, 550));
			texturemapPaths.Add("Concrete, Aerated", new TexturemapArray("3", "Concrete.Cast-In-Place.Flat.Grey.1.jpg", "", "", 550, 400));
			// The bare key "Concrete" is its own entry, not a fallback for the longer "Concrete,
			// ..." names. A lookup for an unlisted variant such as "Concrete, Blue" finds nothing
			// rather than resolving to this line.
			texturemapPaths.Add("Concrete", new TexturemapArray("3", "Concrete.Cast-In-Place.Exposed Aggregate.Coarse.jpg", "", "", 230, 181));
			texturemapPaths.Add("Concrete, Plywood formwork", new TexturemapArray("3", "Concrete.Cast-In-Place.Formwork.Holes.png", "", "", 2438, 1219));
			texturemapPaths.Add("Concrete, Cast in Situ, Lightweight", new TexturemapArray("3", "Concrete.Cast-In-Place.Flat.Grey.1.jpg", "", "", 550, 440));
			texturemapPaths.Add("Concrete, Block pattern formwork", new TexturemapArray("3", "Concrete.Blocks.png", "", "", 1625, 1206));
			texturemapPaths.Add("Cast-In-Place", new TexturemapArray("3", "Concrete.Precast Structural Concrete.Smooth.png", "", "", 2438, 1733));
			// The linen and fabric entries give only a bump file and leave the texture slot empty,
			// while leather and canvas give both. The same linen, leather and canvas values are
			// repeated below under dash-separated names.
			texturemapPaths.Add("Linen, White", new TexturemapArray("3", "", "Furnishings.Fabrics.Linen.White.jpg", "", 533, 453));
			texturemapPaths.Add("Linen, Beige", new TexturemapArray("3", "", "Furnishings.Fabrics.Linen.Beige.jpg", "", 533, 453));
			texturemapPaths.Add("Leather, Dark Brown", new TexturemapArray("3", "Furnishings.Fabrics.Leather.Brown.png", "Furnishings.Fabrics.Leather.Brown.bump.png", "", 254, 254));
			texturemapPaths.Add("Fabric", new TexturemapArray("3", "", "Furnishings.Fabrics.Stripes.1.jpg", "", 279, 304));
			texturemapPaths.Add("Carpet", new TexturemapArray("3", "Finishes.Flooring.Carpet.1.png", "Finishes.Flooring.Carpet.1.bump.png", "", 381, 288));
			texturemapPaths.Add("Canvas, Blue Stripe", new TexturemapArray("3", "Furnishings.Fabrics.Stripes.3.png", "Furnishings.Fabrics.Stripes.3.bump.png", "", 457, 258));
			// Dash-form duplicates of the comma-form names above; both spellings are needed
			// because matching is exact. Changing the values under one spelling does not change
			// the other.
			texturemapPaths.Add("Linen - White", new TexturemapArray("3", "", "Furnishings.Fabrics.Linen.White.jpg", "", 533, 453));
			texturemapPaths.Add("Linen - Beige", new TexturemapArray("3", "", "Furnishings.Fabrics.Linen.Beige.jpg", "", 533, 453));
			texturemapPaths.Add("Leather - Dark Brown", new TexturemapArray("3", "Furnishings.Fabrics.Leather.Brown.png", "Furnishings.Fabrics.Leather.Brown.bump.png", "", 254, 254));
			texturemapPaths.Add("Canvas - Blue Stripe", new TexturemapArray("3", "Furnishings.Fabrics.Stripes.3.png", "Furnishings.Fabrics.Stripes.3.bump.png", "", 457, 258));
			texturemapPaths.Add("Vinyl Sheet Flooring", new TexturemapArray("3", "", "Finishes.Flooring.Tile.Square2.bump.png", "", 381, 381));
			texturemapPaths.Add("Vinyl Composition Tile", new TexturemapArray("3", "Finishes.Flooring.VCT.Squares.jpg", "", "", 240, 240));
			texturemapPaths.Add("Terrazzo", new TexturemapArray("3", "Finishes.Masonry Flooring.Terrazzo.White.jpg", "", "", 120, 120));
			// The table stores file names as literal strings, so the exact spelling and case
			// written here is what a consumer receives.
			texturemapPaths.Add("Cork Tiles", new TexturemapArray("2", "cork.png", "", "", 254, 252));
			texturemapPaths.Add("Bamboo", new TexturemapArray("3", "Finishes.Flooring.Bamboo.jpg", "Finishes.Flooring.Bamboo.Bump.jpg", "", 600, 600));
			texturemapPaths.Add("Glass Brick", new TexturemapArray("2", "", "Masonry.Unit Masonry.Glass Block.Square.Stack.bump.png", "", 152, 152));
			texturemapPaths.Add("Concrete Masonry Units", new TexturemapArray("3", "CMU_Running_200x400_Gray.png", "CMU_Running_200x400_bump.png", "", 1193, 1175));
			texturemapPaths.Add("CMU, Split Face", new TexturemapArray("3", "Masonry.Unit Masonry.CMU.Split-Face.Running.jpg", "Masonry.Unit Masonry.CMU.Split-Face.Running.bump.jpg", "", 320, 320));
			texturemapPaths.Add("CMU, Ribbed", new TexturemapArray("3", "Masonry.Unit Masonry.CMU.Ribbed.Stacked.jpg", "", "", 320, 320));
			texturemapPaths.Add("CMU, Perlite Filled", new TexturemapArray("3", "CMU_Running_200x400_Gray.png", "CMU_Running_200x400_bump.png", "", 1193, 1175));
			texturemapPaths.Add("CMU, Lightweight", new TexturemapArray("3", "CMU_Running_200x400_Gray.png", "CMU_Running_200x400_bump.png", "", 1193, 1175));
			texturemapPaths.Add("Brick, Soldier Course", new TexturemapArray("3", "Brick_Non_Uniform_Running_Burgundy.png", "Brick_Non_Uniform_Running_bump.png", "", 1016, 1187));
			texturemapPaths.Add("Brick, Pavers", new TexturemapArray("3", "Masonry.Unit Masonry.Brick.Modular.Herringbone.1.png", "Masonry.Unit Masonry.Brick.Modular.Herringbone.1.bump.png", "", 1143, 857));
			texturemapPaths.Add("Brick, Norman", new TexturemapArray("3", "Masonry.Unit Masonry.Brick.Norman.One-Third Running.jpg", "", "", 600, 426));
			texturemapPaths.Add("Brick, Modular", new TexturemapArray("3", "Masonry.Unit Masonry.Brick.Modular.Screen.png", "Masonry.Unit Masonry.Brick.Modular.Screen.bump.png", "", 1219, 1185));
			texturemapPaths.Add("Brick, Cored", new TexturemapArray("3", "Masonry.Unit.Masonry.Brick.Modular.Cored.jpg", "Masonry.Unit.Masonry.Brick.Modular.Cored.Bump.jpg", "", 7200, 2400));
			texturemapPaths.Add("Brick, Common, Red", new TexturemapArray("3", "Brick_Non_Uniform_Running_Red.png", "Brick_Non_Uniform_Running_bump.png", "", 1016, 1187));
			texturemapPaths.Add("Brick, Common, Grey", new TexturemapArray("3", "Brick_Non_Uniform_Running_Gray.png", "Brick_Non_Uniform_Running_bump.png", "", 1016, 1187));
			texturemapPaths.Add("Brick, Common, Brown", new TexturemapArray("3", "Brick_Uniform_Running_Orange.png", "Brick_Uniform_Running_bump.png", "", 1016, 1187));
			texturemapPaths.Add("Brick, Common", new TexturemapArray("3", "Brick_Non_Uniform_Running_Burgundy.png", "Brick_Uniform_Running_bump.png", "", 1016, 1187));
			texturemapPaths.Add("Brick, Adobe", new TexturemapArray("3", "Masonry.Unit Masonry.Brick.Adobe.Running.png", "Masonry.Unit Masonry.Brick.Adobe.Running.bump.png", "", 609, 609));
			texturemapPaths.Add("Tile, Structural", new TexturemapArray("3", "Masonry.Stone.Slate.png", "Masonry.Stone.Slate.1.bump.png", "", 1524, 1524));
			texturemapPaths.Add("Stone, Natural Soldier", new TexturemapArray("3", "Masonry.Stone.Rubble.Taliesin.West.1.png", "Masonry.Stone.Rubble.Taliesin.West.1.bump.png", "", 1219, 1219));
			texturemapPaths.Add("Masonry", new TexturemapArray("3", "Concrete.Blocks.png", "Concrete.Blocks.bump.png", "", 1625, 1206));
			texturemapPaths.Add("Glass Block", new TexturemapArray("2", "", "Masonry.Unit Masonry.Glass Block.Square.Stack.bump.png", "", 152, 152));
			texturemapPaths.Add("Exposed Masonry", new TexturemapArray("3", "Brick_Uniform_Running_Orange.png", "Brick_Uniform_Running_bump.png", "", 1016, 1187));
			texturemapPaths.Add("Concrete Masonry, Floor Block", new TexturemapArray("3", "CMU_Running_200x400_Gray.png", "CMU_Running_200x400_bump.png", "", 1193, 1175));
			texturemapPaths.Add("Brick, Soldier Course, Buff", new TexturemapArray("3", "Brick_Uniform_Soldier_Yellow.png", "Brick_Uniform_Soldier_bump.png", "", 1016, 1187));
			texturemapPaths.Add("Brick, Sand Lime", new TexturemapArray("3", "", "Finishes.Plaster.Stucco.Fine.White.bump.png", "", 812, 812));
			texturemapPaths.Add("Brick, Horizontal Pattern", new TexturemapArray("3", "Brick_Uniform_Running_Coral.png", "Brick_Uniform_Running_bump.png", "", 1016, 1187));
			texturemapPaths.Add("Brick, Engineering, Soldier Course", new TexturemapArray("3", "Brick_Uniform_12inch_Running_Gray.png", "Brick_Uniform_12inch_Running_bump.png", "", 914, 614));
			texturemapPaths.Add("Brick, Engineering, Grey", new TexturemapArray("3", "Brick_Uniform_Running_Gray.png", "Brick_Uniform_Running_bump.png", "", 1016, 1187));
			texturemapPaths.Add("Brick, Engineering", new TexturemapArray("3", "Brick_Uniform_12inch_Running_Gray.png", "Brick_Uniform_12inch_Running_bump.png", "", 914, 614));
			// The welded metal entries ("Steel, Mild, Welded", "Stainless Steel AISI 440C,
			// Welded", "Brass, Soft Yellow, Welded" and "Aluminum 6061, Welded") share the same
			// record. Each has folder "1", bump weldcat0.png, size 44 x 45 and no texture file.
			texturemapPaths.Add("Steel, Mild, Welded", new TexturemapArray("1", "", "weldcat0.png", "", 44, 45));
			texturemapPaths.Add("Steel, Galvanized", new TexturemapArray("3", "", "Metals.Metal Fabrications.Metal Stairs.Galvanized.png", "", 25, 25));
			// The steel grades and "Iron, Wrought" are identical records with Steelplt.png in both
			// the texture and bump slots at 175 x 175. Each grade needs its own key because the
			// dictionary has no prefix or partial matching.
			texturemapPaths.Add("Steel ASTM A913", new TexturemapArray("2", "Steelplt.png", "Steelplt.png", "", 175, 175));
			texturemapPaths.Add("Steel ASTM A53", new TexturemapArray("2", "Steelplt.png", "Steelplt.png", "", 175, 175));
			texturemapPaths.Add("Steel ASTM A36", new TexturemapArray("2", "Steelplt.png", "Steelplt.png", "", 175, 175));
			texturemapPaths.Add("Steel AISI 1022", new TexturemapArray("2", "Steelplt.png", "Steelplt.png", "", 175, 175));
			texturemapPaths.Add("Steel AISI 1015", new TexturemapArray("2", "Steelplt.png", "Steelplt.png", "", 175, 175));
			texturemapPaths.Add("Steel", new TexturemapArray("2", "Steelplt.png", "Steelplt.png", "", 175, 175));
			texturemapPaths.Add("Stainless Steel AISI 440C, Welded", new TexturemapArray("1", "", "weldcat0.png", "", 44, 45));
			texturemapPaths.Add("Iron, Wrought", new TexturemapArray("2", "Steelplt.png", "Steelplt.png", "", 175, 175));
			texturemapPaths.Add("Copper, Patina", new TexturemapArray("2", "", "Hammered.bump.png", "", 304, 304));
			texturemapPaths.Add("Bronze, Architectural", new TexturemapArray("3", "", "Metals.Ornamental Metals.Aluminum.Brushed.Random.png", "", 406, 406));
			texturemapPaths.Add("Brass, Soft Yellow, Welded", new TexturemapArray("1", "", "weldcat0.png", "", 44, 45));
			texturemapPaths.Add("Aluminum 7075", new TexturemapArray("3", "", "Metals.Ornamental Metals.Aluminum.Brushed.Random.png", "", 203, 203));
			texturemapPaths.Add("Aluminum 6061, Welded", new TexturemapArray("1", "", "weldcat0.png", "", 44, 45));
			texturemapPaths.Add("Aluminum 5052", new TexturemapArray("3", "", "Metals.Ornamental Metals.Aluminum.Brushed.Random.png", "", 203, 203));
			texturemapPaths.Add("Aluminum 5005", new TexturemapArray("3", "", "Metals.Ornamental Metals.Aluminum.Brushed.Random.png", "", 203, 203));
			// One of the few entries that fills only the relief slot, leaving both texture and
			// bump empty.
			texturemapPaths.Add("Roofing - Metal Standing Seam", new TexturemapArray("2", "", "", "Standing.Seam.png", 406, 406));
			texturemapPaths.Add("Wood Shake", new TexturemapArray("3", "Thermal & Moisture.Shakes.Weathered.Handsplit.png", "Thermal & Moisture.Shakes.Weathered.Handsplit.bump.png", "", 914, 1114));
			texturemapPaths.Add("Sand", new TexturemapArray("3", "Sitework.Planting.Sand.jpg", "", "", 180, 180));
			texturemapPaths.Add("Paper", new TexturemapArray("3", "chipboard.png", "chipboard.png", "", 406, 406));
			texturemapPaths.Add("Gravel", new TexturemapArray("3", "Sitework.Planting.Gravel.Compact.jpg", "", "", 120, 120));
			texturemapPaths.Add("Earth", new TexturemapArray("3", "Sitework.Planting.Gravel.Mixed.png", "Sitework.Planting.Gravel.Mixed.bump.png", "", 304, 304));
			texturemapPaths.Add("Asphalt, Pavement", new TexturemapArray("3", "Concrete.Cast_In_Place.Exposed.Aggregate.Coarse6.png", "Concrete.Cast_In_Place.Exposed.Aggregate.Coarse6.png", "", 50, 40));
			texturemapPaths.Add("Asphalt, Bitumen", new TexturemapArray("3", "", "plastic_Course_bump.png", "", 152, 152));
			texturemapPaths.Add("Asphalt Shingle", new TexturemapArray("2", "Thermal_ Moisture.Shingles.Rectangle.png", "Thermal_ Moisture.Shingles.Rectangle.png", "", 609, 571));
			// The acoustic and ceiling tile entries all use 4876 x 4876. The 24 x 48 and 24 x 24
			// keys point at the same 2x4 image file. The same pair reappears further down, as
			// separate entries, with escaped inch marks in the key.
			texturemapPaths.Add("Acoustic Ceiling Tile 24 x 48", new TexturemapArray("3", "Finishes.Ceilings.Acoustical Tile.Exposed Grid.2x4.Pebble.White.jpg", "", "", 4876, 4876));
			texturemapPaths.Add("Acoustic Ceiling Tile 24 x 24", new TexturemapArray("3", "Finishes.Ceilings.Acoustical Tile.Exposed Grid.2x4.Pebble.White.jpg", "", "", 4876, 4876));
			texturemapPaths.Add("Slab, Screed", new TexturemapArray("3", "", "102.png", "", 812, 812));
			texturemapPaths.Add("Roofing, Tile", new TexturemapArray("3", "Thermal_Moisture.Roof.Tiles.Spanish.Brown.Colour.png", "Thermal_Moisture.Roof.Tiles.Spanish.Bump.png", "", 1219, 866));
			// Slate roofing puts its bump-named file in the relief slot instead of the bump slot.
			// The struct keeps the slots apart, so a consumer that reads only bumpmapPath gets an
			// empty string here.
			texturemapPaths.Add("Roofing, Slate", new TexturemapArray("3", "slate.roof.grey.png", "", "slate.roof.bump.png", 2641, 2641));
			texturemapPaths.Add("Render, Tan, Textured", new TexturemapArray("3", "", "584.png", "", 812, 812));
			texturemapPaths.Add("Render, Beige, Textured", new TexturemapArray("3", "272.png", "272.png", "", 406, 406));
			texturemapPaths.Add("Render, Beige, Smooth", new TexturemapArray("3", "", "584.png", "", 812, 812));
			texturemapPaths.Add("Plant", new TexturemapArray("3", "Sitework.Planting.Grass.Thick.Light Rye.png", "Sitework.Planting.Grass.Thick.bump.png", "", 609, 609));
			texturemapPaths.Add("Hedge", new TexturemapArray("2", "hedge.png", "hedge.png", "", 609, 609));
			texturemapPaths.Add("Ceiling Tile 600 x 1200", new TexturemapArray("3", "Finishes.Ceilings.Acoustical Tile.Exposed Grid.2x4.Fissured.White.jpg", "", "", 4876, 4876));
			texturemapPaths.Add("Ceiling Tile 600 x 600", new TexturemapArray("3", "Finishes.Ceilings.Acoustical Tile.Exposed Grid.2x2.Pebble.White.jpg", "", "", 4876, 4876));
			texturemapPaths.Add("Asphalt Concrete", new TexturemapArray("3", "Concrete.Cast_In_Place.Exposed.Aggregate.Coarse6.png", "Concrete.Cast_In_Place.Exposed.Aggregate.Coarse6.png", "", 50, 40));
			texturemapPaths.Add("Solid Surface Countertop", new TexturemapArray("3", "plastic_Laminate.png", "plastic_Laminate.png", "", 254, 254));
			texturemapPaths.Add("PVC, Flexible", new TexturemapArray("3", "", "Woods-Finishes.Plastics.PVC.White.Bump.jpg", "", 304, 304));
			texturemapPaths.Add("Polyurethane Foam", new TexturemapArray("3", "", "plastic_Course_bump.png", "", 152, 152));
			texturemapPaths.Add("Plastic, Transparent", new TexturemapArray("3", "", "plastic_Smooth_bump.png", "", 254, 254));
			texturemapPaths.Add("Laminate, Linen, Matte", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Plastic Laminates.Taupe.png", "Woods & Plastics.Finish Carpentry.Plastic Laminates.Taupe.bump.png", "", 254, 254));
			texturemapPaths.Add("CFRP", new TexturemapArray("2", "Finishes.Laminate.CarbonFiber.jpg", "Finishes.Laminate.CarbonFiber.jpg", "", 15, 15));
			texturemapPaths.Add("Acrylic, Clear", new TexturemapArray("3", "", "plastic_Smooth_bump.png", "", 254, 254));
			texturemapPaths.Add("Acrylic", new TexturemapArray("3", "", "plastic_Smooth_bump.png", "", 254, 254));
			texturemapPaths.Add("Travertine", new TexturemapArray("3", "Masonry.Stone.Travertine.Cream.jpg", "", "", 800, 510));
			// Several stone entries ("Stone", "Marble", "Granite, Cut, Rough" and "Tile, Quarry")
			// likewise carry their second image in the relief slot, with the bump slot empty.
			texturemapPaths.Add("Stone", new TexturemapArray("3", "Masonry.Stone.Unfinished.png", "", "Masonry.Stone.Unfinished.bump.png", 609, 609));
			texturemapPaths.Add("Slate", new TexturemapArray("3", "Masonry.Stone.Slate.jpg", "Masonry.Stone.Slate.bump.jpg", "", 480, 480));
			texturemapPaths.Add("Rubble", new TexturemapArray("3", "Masonry.Stone.Limestone.Rubble.jpg", "", "", 800, 484));
			texturemapPaths.Add("Marble", new TexturemapArray("3", "Masonry.Stone.Marble.Square.Stacked.Polished.White.coarse.png", "", "Masonry.Stone.Marble.Square.Stacked.Polished.White.coarse.bump.png", 1219, 1219));
			texturemapPaths.Add("Limestone", new TexturemapArray("3", "Masonry.Stone.Limestone.Ashlar.Coursed.jpg", "", "", 560, 619));
			texturemapPaths.Add("Granite, Cut, Rough", new TexturemapArray("3", "Masonry.Stone.Granite.Squares.png", "", "Masonry.Stone.Granite.Squares.bump.png", 508, 198));
			texturemapPaths.Add("Granite, Cut, Polished", new TexturemapArray("3", "Masonry.Stone.Granite.Square.Stacked.Polished.4.jpg", "", "", 480, 200));
			texturemapPaths.Add("Fieldstone", new TexturemapArray("3", "Masonry.Stone.Fieldstone.Uncoarsed.Weathered.jpg", "", "", 960, 1060));
			texturemapPaths.Add("Tile, Quarry", new TexturemapArray("3", "Finishes.Flooring.Tile.Square.Terra Cotta.png", "", "Finishes.Flooring.Tile.Square.Terra Cotta.bump.png", 152, 152));
			// The two porcelain entries differ only in size: the 6in key gives 304 x 304 and the
			// 4in key 152 x 152, both with the same relief file.
			texturemapPaths.Add("Tile, Porcelain, 6in", new TexturemapArray("2", "", "", "TileSquareBump.png", 304, 304));
			texturemapPaths.Add("Tile, Porcelain, 4in", new TexturemapArray("2", "", "", "TileSquareBump.png", 152, 152));
			texturemapPaths.Add("Tile, Mosaic, Gray", new TexturemapArray("3", "Finishes.Tiling.Ceramic.Mosaic.Grey.jpg", "", "Finishes.Flooring.Tile.Square.Terra Cotta.bump.png", 152, 152));
			texturemapPaths.Add("Ceramic Tile", new TexturemapArray("3", "102.png", "", "", 812, 812));
			texturemapPaths.Add("Wood", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Pine.png", "", "", 254, 254));
			texturemapPaths.Add("Walnut", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Walnut.png", "", "", 254, 254));
			texturemapPaths.Add("Teak", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Teak.png", "", "", 254, 254));
			texturemapPaths.Add("Spruce", new TexturemapArray("3", "Woods&Plastics.FinishCarpentry.Wood.Spruce.jpg", "Woods&Plastics.FinishCarpentry.Wood.Spruce.Bump.jpg", "", 1219, 1219));
			texturemapPaths.Add("Softwood, Lumber", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Pine.png", "", "", 254, 254));
			texturemapPaths.Add("Softwood, Finish", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Pine.png", "", "", 254, 254));
			texturemapPaths.Add("Siding, Clapboard", new TexturemapArray("3", "Thermal_Moisture.Roofing_Siding Panels.Wood.Horizontal.Beige.png", "Thermal_Moisture.Roofing_Siding Panels.Wood.Horizontal.Beige.png", "", 2133, 2108));
			texturemapPaths.Add("Siding", new TexturemapArray("3", "Woods-Plastics.FinishCarpentry.Siding.ShipLap.jpg", "Woods-Plastics.FinishCarpentry.Siding.ShipLap.Bump.jpg", "", 1828, 1828));
			texturemapPaths.Add("Redwood", new TexturemapArray("3", "Woods and Plastics.Finish Carpentry.Wood.Redwood.jpg", "Woods and Plastics.Finish Carpentry.Wood.Redwood.bump.jpg", "", 25, 25));
			texturemapPaths.Add("Poplar", new TexturemapArray("3", "Woods - Plastics.Finish Carpentry.Wood.Poplar.jpg", "Woods - Plastics.Finish Carpentry.Wood.Poplar.bump.jpg", "", 25, 25));
			texturemapPaths.Add("Plywood, Sheathing", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			texturemapPaths.Add("Plywood, Finish", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			texturemapPaths.Add("Pine, Southern", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Pine.png", "", "", 254, 254));
			// "Pine, Scots" repeats its texture file name in the relief slot, as do "Maple",
			// "Particleboard" and some flooring entries further down. A consumer that tests
			// whether reliefPath is empty will treat these as having relief.
			texturemapPaths.Add("Pine, Scots", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Pine.png", "", "Woods & Plastics.Finish Carpentry.Wood.Pine.png", 254, 254));
			texturemapPaths.Add("Pine", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Pine.png", "", "", 254, 254));
			texturemapPaths.Add("Particleboard", new TexturemapArray("3", "Autodesk.Wood.Particle Board.png", "", "Autodesk.Wood.Particle Board.png", 1219, 1219));
			texturemapPaths.Add("Oriented Strand Board", new TexturemapArray("3", "Woods&Plastics.Pressboard.Paneling.jpg", "Woods&Plastics.Pressboard.Paneling.Bump.jpg", "", 1219, 1219));
			texturemapPaths.Add("Oak, White", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.White Oak.png", "", "", 254, 254));
			texturemapPaths.Add("Wood (Oak)", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.White Oak.png", "", "", 254, 254));
			texturemapPaths.Add("Oak, Red", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Cherry.png", "", "", 254, 254));
			texturemapPaths.Add("Oak Flooring", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Red Oak.png", "", "", 254, 254));
			texturemapPaths.Add("MDF Medium Density Fiberboard", new TexturemapArray("3", "Woods&Plastics.Cardboard.Corrugated.jpg", "Woods&Plastics.Cardboard.Corrugated.Bump.jpg", "", 101, 101));
			texturemapPaths.Add("Maple", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Maple.png", "", "Woods & Plastics.Finish Carpentry.Wood.Maple.png", 254, 254));
			texturemapPaths.Add("Mahogany", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Mahogany.png", "", "", 254, 254));
			texturemapPaths.Add("Lauan, Meranti", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Mahogany.png", "", "", 254, 254));
			texturemapPaths.Add("Laminated Veneer Lumber", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			texturemapPaths.Add("Jarrah", new TexturemapArray("3", "Woods&Plastics.FinishCarpentry.Wood.RoseMyrtle.jpg", "Woods&Plastics.FinishCarpentry.Wood.RoseMyrtle.Bump.jpg", "", 1219, 1219));
			texturemapPaths.Add("Douglas Fir", new TexturemapArray("3", "Woods&Plastics.FinishCarpentry.Wood.Spruce.jpg", "Woods&Plastics.FinishCarpentry.Wood.Spruce.Bump.jpg", "", 1219, 1219));
			texturemapPaths.Add("Cherry", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Cherry.png", "", "", 254, 254));
			texturemapPaths.Add("Birch", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Red Birch.png", "", "", 254, 254));
			texturemapPaths.Add("Ash", new TexturemapArray("3", "Doors - Windows.Wood Doors.Ash.jpg", "", "", 60, 60));
			texturemapPaths.Add("Wood Sheathing, Chipboard", new TexturemapArray("3", "Autodesk.Wood.Particle Board.png", "", "Autodesk.Wood.Particle Board.png", 1219, 1219));
			texturemapPaths.Add("Wood Planks", new TexturemapArray("3", "andiroba_natural.png", "", "andiroba_natural.png", 990, 990));
			texturemapPaths.Add("Ultralam X LVL", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			texturemapPaths.Add("Ultralam R LVL", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			texturemapPaths.Add("Timber, C24", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Pine.png", "", "", 254, 254));
			texturemapPaths.Add("Timber, C16", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Pine.png", "", "", 254, 254));
			texturemapPaths.Add("Kerto S LVL", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			// Each glulam grade, each LVL product and "Glue-Laminated Timber" maps to the same
			// plywood image at 960 x 480. They appear as separate keys so that every exact name
			// finds a record.
			texturemapPaths.Add("Glulam 36h", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			texturemapPaths.Add("Glulam 36c", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			texturemapPaths.Add("Glulam 32h", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			texturemapPaths.Add("Glulam 32c", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			texturemapPaths.Add("Glulam 28h", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			texturemapPaths.Add("Glulam 28c", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			texturemapPaths.Add("Glulam 24h", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			texturemapPaths.Add("Glulam 34c", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			texturemapPaths.Add("Glue-Laminated Timber", new TexturemapArray("3", "Finishes.Laminate.Plywood.jpg", "", "", 960, 480));
			// The escaped quotes make these keys literally contain inch marks, so they are
			// distinct from the unquoted "24 x 48" and "24 x 24" keys above. The 24" x 24" entry
			// also reuses its texture file as its bump file, which the unquoted form does not.
			texturemapPaths.Add("Acoustic Ceiling Tile 24\" x 48\"", new TexturemapArray("3", "Finishes.Ceilings.Acoustical Tile.Exposed Grid.2x4.Pebble.White.jpg", "", "", 4876, 4876));
			texturemapPaths.Add("Acoustic Ceiling Tile 24\" x 24\"", new TexturemapArray("3", "Finishes.Ceilings.Acoustical Tile.Exposed Grid.2x4.Pebble.White.jpg", "Finishes.Ceilings.Acoustical Tile.Exposed Grid.2x4.Pebble.White.jpg", "", 4876, 4876));
			texturemapPaths.Add("Asphalt", new TexturemapArray("3", "Sitework.Paving & Surfacing.Asphalt.png", "Sitework.Paving & Surfacing.Asphalt.png", "", 300, 300));
			// From here on the keys mostly follow a "Category - Name" pattern. Several overlap in
			// meaning with earlier comma-style keys while holding different values. For example,
			// "Concrete - Precast Concrete" uses 124.png at 410 x 410, unlike "Concrete, Precast".
			texturemapPaths.Add("Concrete - Cast-in-Place Concrete", new TexturemapArray("3", "", "102.png", "", 810, 810));
			texturemapPaths.Add("Concrete - Precast Concrete", new TexturemapArray("3", "124.png", "124.png", "", 410, 410));
			texturemapPaths.Add("Door - Panel", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Red Birch.png", "", "", 250, 250));
			texturemapPaths.Add("GFRC - Glass Fiber Reinforced Concrete", new TexturemapArray("3", "532.png", "", "", 810, 810));
			texturemapPaths.Add("GFRG - Glass Fiber Reinforced Gypsum", new TexturemapArray("3", "272.png", "272.png", "", 410, 410));
			// These masonry dash entries put their bump-named files in the relief slot and leave
			// bumpmapPath empty, whereas the comma-form brick entries use the bump slot. "Masonry
			// - Brick" is also strongly non-square at 1020 x 190.
			texturemapPaths.Add("Masonry - Brick", new TexturemapArray("3", "Brick_Non_Uniform_Running_Burgundy.png", "", "Brick_Uniform_Running_bump.png", 1020, 190));
			texturemapPaths.Add("Masonry - Brick Soldier Course", new TexturemapArray("3", "Brick_Non_Uniform_Soldier_Burgundy.png", "", "Brick_Non_Uniform_Soldier_bump.png", 1020, 1180));
			texturemapPaths.Add("Masonry - Concrete Mansonry Units", new TexturemapArray("3", "CMU_Running_200x400_Light_Gray.png", "", "CMU_Running_200x400_bump.png", 1220, 1200));
			texturemapPaths.Add("Masonry - Glass Block", new TexturemapArray("2", "", "Masonry.Unit Masonry.Glass Block.Square.Stack.bump.png", "", 152, 152));
			texturemapPaths.Add("Masonry - Stone", new TexturemapArray("3", "Masonry.Stone.Ashlar.Random.Broken Coursed.jpg", "", "Masonry.Stone.Ashlar.Random.Broken Coursed.bump.png", 1520, 1520));
			texturemapPaths.Add("Masonry - Tile", new TexturemapArray("3", "Masonry.Stone.Slate.jpg", "", "Masonry.Stone.Slate.1.bump.png", 1520, 1520));
			texturemapPaths.Add("Plaster and Lathe", new TexturemapArray("3", "", "584.png", "", 810, 810));
			texturemapPaths.Add("Plastic - GFRP - Glass Fiber Reinforced Plastic", new TexturemapArray("3", "", "plastic_Course_bump.png", "", 150, 150));
			texturemapPaths.Add("Precast Concrete Panels", new TexturemapArray("3", "Concrete.Precast Structural Concrete.Smooth.jpg", "", "Concrete.Precast Structural Concrete.Smooth.bump.png", 2440, 1730));
			texturemapPaths.Add("Roofing - Asphalt Shingle", new TexturemapArray("2", "Thermal_ Moisture.Shingles.Rectangle.png", "Thermal_ Moisture.Shingles.Rectangle.png", "", 609, 571));
			texturemapPaths.Add("Roofing - EPDM Membrane", new TexturemapArray("3", "", "plastic_Course_bump.png", "", 150, 150));
			texturemapPaths.Add("Sash", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Red Birch.png", "", "", 250, 250));
			texturemapPaths.Add("Siding - Clapboard", new TexturemapArray("3", "Thermal_Moisture.Roofing_Siding Panels.Wood.Horizontal.Beige.png", "Thermal_Moisture.Roofing_Siding Panels.Wood.Horizontal.Beige.png", "", 2130, 2110));
			texturemapPaths.Add("Site - Asphalt", new TexturemapArray("3", "Concrete.Cast_In_Place.Exposed.Aggregate.Coarse6.png", "Concrete.Cast_In_Place.Exposed.Aggregate.Coarse6.png", "", 50, 40));
			texturemapPaths.Add("Site - Earth", new TexturemapArray("3", "Sitework.Planting.Gravel.Mixed.png", "Sitework.Planting.Gravel.Mixed.bump.png", "", 304, 304));
			texturemapPaths.Add("Site - Grass", new TexturemapArray("3", "Sitework.Planting.Grass.Thick.png", "Sitework.Planting.Grass.Thick.bump.png", "", 1020, 1020));
			texturemapPaths.Add("Grass", new TexturemapArray("3", "Sitework.Planting.Grass.Thick.png", "Sitework.Planting.Grass.Thick.bump.png", "", 1020, 1020));
			texturemapPaths.Add("Site - Sand", new TexturemapArray("3", "Sitework.Planting.Sand.png", "Sitework.Planting.Sand.png", "", 130, 130));
			texturemapPaths.Add("Tile", new TexturemapArray("3", "Finishes.Tiling.Ceramic.Mosaic.Grey.jpg", "Finishes.Tiling.Ceramic.Mosaic.Grey.bump.png", "", 710, 710));
			// The same VCT image sits in a different slot in each related entry. "VCT - Vinyl
			// Composition Tile" puts it in the relief slot, "Vinyl" in the bump slot, and "Vinyl
			// Composition Tile" above in the texture slot.
			texturemapPaths.Add("VCT - Vinyl Composition Tile", new TexturemapArray("3", "", "", "Finishes.Flooring.VCT.Squares.jpg", 510, 510));
			texturemapPaths.Add("Vinyl", new TexturemapArray("3", "", "Finishes.Flooring.VCT.Squares.jpg", "", 510, 510));
			texturemapPaths.Add("Wood - Birch", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Red Birch.png", "", "", 250, 250));
			texturemapPaths.Add("Wood - Cherry", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Cherry.png", "", "", 250, 250));
			texturemapPaths.Add("Wood - Dimensional Lumber", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Pine.png", "", "", 250, 250));
			texturemapPaths.Add("Wood - Flooring", new TexturemapArray("3", "beechwood_galliano.png", "", "beechwood_galliano.png", 690, 690));
			texturemapPaths.Add("Wood Flooring", new TexturemapArray("3", "beechwood_galliano.png", "", "beechwood_galliano.png", 690, 690));
			texturemapPaths.Add("Wood - Furring", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Pine.png", "", "", 250, 250));
			texturemapPaths.Add("Wood - Sheathing - plywood", new TexturemapArray("3", "Woods & Plastics.Finish Carpentry.Wood.Pine.png", "", "", 250, 250));
			texturemapPaths.Add("Wood - Veneers", new TexturemapArray("3", "tempWood_for_Elm.png", "tempWood_for_Elm.png", "", 250, 250));
			// The last entry of the main table, at 1187 x 1816 with no bump or relief file.
			texturemapPaths.Add("Masonry - Brick - Brown", new TexturemapArray("3", "Brick_Uniform_Running_Brown.png", "", "", 1187, 1816));
			// The only entry written to the second table. It uses the same texture file as
			// "Masonry - Brick - Brown" but adds a bump file and stores 1016 x 1187, so the two
			// tables return different records for that image. Looking up this key in
			// texturemapPaths finds nothing.
			assetTexturemapPaths.Add("Uniform - Running - Brown", new TexturemapArray("3", "Brick_Uniform_Running_Brown.png", "Brick_Uniform_Running_bump.png", "", 1016, 1187));
		}
	}
}

/*
 * Checks that each of a mod's catalogues (terrain, features, natural wonders, improvements, units,
 * resources and continents) hands out IDs in the order entries are added and keeps their data. It
 * also checks that the player limits and coast survive the catalogues growing, and that city names
 * look up in both directions with later lists winning. Each test builds a fresh Mod and reads it
 * back through its properties.
 */
using System.Drawing;
using System.Linq;
using WorldBuilderEngine;
using Xunit;

public class ModTests
{
	[Fact]
	public void EachCatalogueReadsItsEntriesBackInOrder()
	{
		// The limits and coast are set before any adds, so the last check shows that growing the
		// catalogues left them alone.
		Mod mod = new Mod { MaxPlayers = 12, MaxCityStates = 24, Coast = 2 };
		string[] aNames = { "A", "B", "C" };
		for (int i = 0; i < aNames.Length; ++i)
		{
			// The catalogues are filled in turn, and each grows (and moves) more than once.
			mod.AddTerrainType(new TerrainCreationInfo { Type = "TERRAIN_" + aNames[i], Texture = "t.dds", Water = i == 0 });
			mod.AddFeatureType(new FeatureCreationInfo { Type = "FEATURE_" + aNames[i], TerrainBooleans = new[] { true, false } });
			mod.AddNaturalWonderType(new FeatureCreationInfo { Type = "WONDER_" + aNames[i], bNoCoast = true });
			mod.AddImprovementType(new ImprovementCreationInfo { Type = "IMPROVEMENT_" + aNames[i] });
			mod.AddUnitType(new UnitTypeCreationInfo { Type = "UNIT_" + aNames[i], Military = true });
			// Midway, after two rounds, the feature catalogue holds exactly two entries.
			if (i == 1)
				Assert.Equal(2, mod.FeatureTypes.Length);
		}

		// IDs start at 0 in each catalogue and follow the order of insertion.
		Assert.Equal(aNames.Select((s, i) => ((uint)i, "TERRAIN_" + s)), mod.TerrainTypes.Select(t => (t.ID, t.Name)));
		Assert.Equal(aNames.Select((s, i) => ((uint)i, "FEATURE_" + s)), mod.FeatureTypes.Select(t => (t.ID, t.Name)));
		Assert.Equal(aNames.Select((s, i) => ((uint)i, "WONDER_" + s)), mod.NaturalWonderTypes.Select(t => (t.ID, t.Name)));
		Assert.Equal(aNames.Select((s, i) => ((uint)i, "IMPROVEMENT_" + s)), mod.ImprovementTypes.Select(t => (t.ID, t.Name)));
		Assert.Equal(aNames.Select((s, i) => ((uint)i, "UNIT_" + s)), mod.UnitTypes.Select(t => (t.ID, t.Name)));
		// The limits and the coast live in the same native data.
		Assert.Equal((12u, 24u, 2u), (mod.MaxPlayers, mod.MaxCityStates, mod.Coast));
	}

	[Fact]
	public void ResourcesKeepTheirClassesAndContinentsTheirColours()
	{
		Mod mod = new Mod();
		// Resource classes go in as ints and come back as the enum.
		mod.AddResourceType(new ResourceCreationInfo { Type = "RESOURCE_IRON", ResourceClass = (int)ResourceInfo.ResourceClass.CLASS_RUSH });
		mod.AddResourceType(new ResourceCreationInfo { Type = "RESOURCE_SILK", ResourceClass = (int)ResourceInfo.ResourceClass.CLASS_LUXURY });
		// Colours are compared exactly, so every channel must survive.
		mod.AddContinentType("CONTINENT_ONE", Color.FromArgb(255, 127, 0));
		mod.AddContinentType("CONTINENT_TWO", Color.FromArgb(12, 200, 254));

		Assert.Equal(new[] { (0u, "RESOURCE_IRON", ResourceInfo.ResourceClass.CLASS_RUSH), (1u, "RESOURCE_SILK", ResourceInfo.ResourceClass.CLASS_LUXURY) },
			mod.ResourceTypes.Select(r => (r.ID, r.Name, r.ClassType)));
		Assert.Equal(new[] { (0u, "CONTINENT_ONE", Color.FromArgb(255, 127, 0)), (1u, "CONTINENT_TWO", Color.FromArgb(12, 200, 254)) },
			mod.ContinentTypes.Select(c => (c.ID, c.Name, c.Color)));
	}

	[Fact]
	public void CityNamesLookUpBothWaysAndALaterListWinsARepeatedKey()
	{
		Mod mod = new Mod();
		// Before any civilization lists are set, every lookup is null.
		Assert.Null(mod.GetCityName("TXT_ALPHA"));

		mod.CivilizationTypes = new[] { new CivilizationInfo { CityNames = new[] { "Alpha", "Beta" }, CityLocNames = new[] { "TXT_ALPHA", "TXT_BETA", "TXT_EXTRA" } } };
		// City states are read after civilizations, so their TXT_ALPHA pairing replaces Alpha.
		mod.CityStateTypes = new[] { new CivilizationInfo { CityNames = new[] { "Gamma" }, CityLocNames = new[] { "TXT_ALPHA" } } };

		Assert.Equal("Gamma", mod.GetCityName("TXT_ALPHA"));
		Assert.Equal("Beta", mod.GetCityName("TXT_BETA"));
		// The reverse lookup maps a city name back to its key.
		Assert.Equal("TXT_ALPHA", mod.GetLocName("Gamma"));
		Assert.Equal("TXT_BETA", mod.GetLocName("Beta"));
		// Names pair by position up to the shorter array.
		Assert.Null(mod.GetCityName("TXT_EXTRA"));
	}
}

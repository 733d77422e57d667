/*
 * Checks CustomType and CustomEnum, which build runtime types in a dynamic module. Fields are
 * added with a type, a name and a default; GenerateType emits the type, and Initialize writes the
 * defaults into an instance that Activator creates. Convert copies values from an instance of an
 * older format into an instance of a newer format, which is derived from the old one by copying it
 * and then removing and adding fields.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using WorldBuilderEngine;
using Xunit;

public class CustomTypeTests
{
	/// <summary>
	/// One run-only dynamic module is shared by every type these tests emit.
	/// </summary>
	static readonly ModuleBuilder s_module = AppDomain.CurrentDomain
		.DefineDynamicAssembly(new AssemblyName("CustomTypeTests"), AssemblyBuilderAccess.Run)
		.DefineDynamicModule("CustomTypeTests");

	static Type Enum(params string[] members)
	{
		CustomEnum pmEnum = new CustomEnum(s_module);
		// Members keep the order given, so the first name has value 0.
		pmEnum.Members.AddRange(members);
		return pmEnum.GenerateType();
	}

	[Fact]
	public void GeneratedTypeStartsWithTheDefaults()
	{
		CustomType format = new CustomType(s_module);
		format.AddField(new CustomField(typeof(bool), "Flooded", true));
		format.AddField(new CustomField(typeof(float), "Height", 2.5f));
		format.AddField(new CustomField(typeof(string), "Label", "none"));
		// The default 1 of the Level enum picks its second member, High.
		format.AddField(new CustomField(Enum("Low", "High"), "Level", 1));

		object instance = Activator.CreateInstance(format.GenerateType());
		format.Initialize(instance);

		Assert.Equal(true, MapTests.Get(instance, "Flooded"));
		Assert.Equal(2.5f, MapTests.Get(instance, "Height"));
		Assert.Equal("none", MapTests.Get(instance, "Label"));
		Assert.Equal("High", MapTests.Get(instance, "Level").ToString());
	}

	[Fact]
	public void ConvertCarriesChangedValuesIntoTheNewFormat()
	{
		CustomType oldFormat = new CustomType(s_module);
		// A field that holds null, first, so that the fields after it are still converted.
		oldFormat.AddField(new CustomField(typeof(string), "Note", "none"));
		oldFormat.AddField(new CustomField(typeof(float), "Height", 1f));
		oldFormat.AddField(new CustomField(typeof(string), "Label", "none"));
		oldFormat.AddField(new CustomField(Enum("Low", "Mid", "High"), "Level", 0));
		object oldInstance = Activator.CreateInstance(oldFormat.GenerateType());
		oldFormat.Initialize(oldInstance);
		MapTests.Set(oldInstance, "Note", null);
		MapTests.Set(oldInstance, "Height", 7f);
		MapTests.Set(oldInstance, "Level", System.Enum.Parse(oldInstance.GetType().GetProperty("Level").PropertyType, "High"));

		CustomType newFormat = new CustomType(oldFormat);
		newFormat.RemoveField("Label");
		newFormat.RemoveField("Level");
		// In the new enum High is 0 and Low is 1, so the default is Low; the check still expects
		// High, so the old value is not carried over as the number 2.
		newFormat.AddField(new CustomField(Enum("High", "Low"), "Level", 1));
		// Flooded has no field in the old format and keeps its default of true.
		newFormat.AddField(new CustomField(typeof(bool), "Flooded", true));
		object newInstance = Activator.CreateInstance(newFormat.GenerateType());
		newFormat.Initialize(newInstance);

		newFormat.Convert(oldFormat, oldInstance, newInstance);

		Assert.Null(MapTests.Get(newInstance, "Note"));
		Assert.Equal(7f, MapTests.Get(newInstance, "Height"));
		Assert.Equal("High", MapTests.Get(newInstance, "Level").ToString());
		Assert.Equal(true, MapTests.Get(newInstance, "Flooded"));
	}
}

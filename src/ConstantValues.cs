/*
 * Holds game-wide enumerations for start modes, options and stages, each paired with a static
 * dictionary that gives its string name or display title.
 */
using System.Collections.Generic;

public class ConstantValues
{
	public enum First
	{
		Play, Create
	}

	/// <summary>
	/// Options members serve as keys elsewhere, such as the camera's lookup of
	/// InvertCameraRotation, so renaming one needs its options_ entry kept in step.
	/// </summary>
	public enum Options
	{
		UseManualModeInCreate, InvertCameraRotation, FastestQuality, SimpleQuality, GreatQuality
	}

	/// <summary>
	/// Underlying values follow declaration order from 0 to 12, so inserting or reordering stages
	/// changes any number stored for them.
	/// </summary>
	public enum Stages
	{
		First2DStage, First3DStage, LiftLift, GreenHill, GrassFort, Orcles, LookForRocks, MagicalLift, Climbing, BigDesert, GuardianAtDusk, BigBigBigDesert, GoToTheSky
	}

	/// <summary>
	/// Indexing a dictionary with a member that has no entry throws KeyNotFoundException, so each
	/// new enum member needs a matching entry.
	/// </summary>
	public static Dictionary<ConstantValues.Options, string> options_ = new Dictionary<ConstantValues.Options, string>{
		{ConstantValues.Options.UseManualModeInCreate, "UseManualModeInCreate"}, 
		{ConstantValues.Options.InvertCameraRotation, "InvertCameraRotation"},
		{ConstantValues.Options.FastestQuality, "FastestQuality"},
		{ConstantValues.Options.SimpleQuality, "SimpleQuality"},
		{ConstantValues.Options.GreatQuality, "GreatQuality"}
	};
	/// <summary>
	/// Five ascending counts; nothing in this file reads them.
	/// </summary>
	public static int[] numbersOfSeeingAdsToGetNewPart = {1, 3, 6, 7, 10};
	public static Dictionary<ConstantValues.Stages, string> stages_ = new Dictionary<ConstantValues.Stages, string>{
		{ConstantValues.Stages.First2DStage, "First 2D Stage"}, 
		{ConstantValues.Stages.First3DStage, "First 3D Stage"},
		{ConstantValues.Stages.LiftLift, "Lift Lift"},
		{ConstantValues.Stages.GreenHill, "Green Hill"},
		{ConstantValues.Stages.GrassFort, "Grass Fort"},
		{ConstantValues.Stages.Orcles, "Orcles"},
		{ConstantValues.Stages.LookForRocks, "Look for Rocks"},
		{ConstantValues.Stages.MagicalLift, "Magical Lift"},
		{ConstantValues.Stages.Climbing, "Climbing"},
		{ConstantValues.Stages.BigDesert, "Big Desert"},
		{ConstantValues.Stages.GuardianAtDusk, "Guardian at Dusk"},
		{ConstantValues.Stages.BigBigBigDesert, "Big Big Big Desert"},
		{ConstantValues.Stages.GoToTheSky, "Go to the Sky"}
	};
	public static Dictionary<ConstantValues.First, string> firsts_ = new Dictionary<ConstantValues.First, string>{
		{ConstantValues.First.Play, "First Play"}, 
		{ConstantValues.First.Create, "First Create"}
	};
}

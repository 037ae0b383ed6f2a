/*
 * One letter and its pick weight, read from a JSON node's l and r fields.
 */
using SimpleJSON;

public class SupplyLetter
{
	public string letter { get; set; }

	public float chance { get; set; }

	public static SupplyLetter ParseInfo(JSONNode jsonNode)
	{
		string letterValue = jsonNode["l"].Value;
		float chanceValue = jsonNode["r"].AsFloat;
		return new SupplyLetter
		{ letter = letterValue, chance = chanceValue };
	}
}

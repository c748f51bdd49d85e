/// <summary>
/// The level a dependency chain is calculated at. A node's three chains take its level and the two
/// above it; CalculationEngine.Modes lists the levels in the order a pass walks them.
/// </summary>
internal enum CalcMode
{
	ᜀ = 0,
	ᜁ = 5,
	ᜂ = 9,
	ᜃ = 10,
	ᜄ = 11,
	ᜅ = 13,
	ᜆ = 14,
	ᜇ = 15,
	ᜈ = 17,
	ᜉ = 18,
	ᜊ = 19
}

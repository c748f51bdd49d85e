namespace SpreadsheetGear.Shapes {
	///<summary>Specifies the preset gradient type</summary>
	public enum PresetGradientType {
		/// <summary>
		/// Named preset gradients, passed to IFillFormat.PresetGradient and read back from
		/// IFillFormat.PresetGradientType. Mixed is -2, outside the run of these values.
		/// </summary>
		Brass,
		CalmWater,
		Chrome,
		ChromeII,
		Daybreak,
		Desert,
		EarlySunset,
		Fire,
		Fog,
		Gold,
		GoldII,
		Horizon,
		LateSunset,
		Mahogany,
		Moss,
		Nightfall,
		Ocean,
		Parchment,
		Peacock,
		Rainbow,
		RainbowII,
		Sapphire,
		Silver,
		Wheat,		
		///<summary>Another preset gradient type was chosen.</summary>
		Mixed = -2, 
	};
}

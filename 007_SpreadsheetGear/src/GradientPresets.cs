/// <summary>
/// Holds a fixed table of 24 gradient stop lists and maps between a PresetGradientType value and
/// its stops in both directions. GetPresetStops uses the enum value as an index into Presets. It
/// either returns the table array as is or builds a new symmetric array, squeezed into the first
/// half of the range and mirrored into the second. GetPresetType goes the other way: it scans
/// Presets in order for a list equal to the given stops and falls back to Mixed. Both directions
/// depend on Presets keeping the same order as the enum values, since index and enum are cast to
/// each other.
/// </summary>
internal static class GradientPresets
{
	/// <summary>
	/// Builds one table entry: the position goes through StopPosition.ᜁ to give the value
	/// GradientStop takes, and the integer colour is wrapped in a new ThemeColor2.
	/// </summary>
	private static FillTypes.GradientStop CreateStop(GradientStopHelpers.StopPosition position, int color)
	{
		return new FillTypes.GradientStop(GradientStopHelpers.StopPosition.ᜁ(position), new ThemeColor2(color));
	}

	/// <summary>
	/// Returns the stops for presetType, folded into a symmetric form when asked. reverse has an
	/// effect only together with symmetric, because the plain path returns before reverse is read.
	/// The plain result is the same array instance held in Presets, while the symmetric result is
	/// newly allocated on each call.
	/// </summary>
	internal static FillTypes.GradientStop[] GetPresetStops(SpreadsheetGear.Shapes.PresetGradientType presetType, bool reverse, bool symmetric)
	{
		// Casting to uint wraps negative values to large numbers, so one comparison rejects both
		// negative and too-large values. For example, -1 becomes 4294967295, which is not below
		// the length of 24, so valid indices are 0 to 23.
		if ((uint)presetType >= (uint)GradientPresets.Presets.Length)
		{
			throw new System.ArgumentException();
		}
		FillTypes.GradientStop[] array = GradientPresets.Presets[(int)presetType];
		// The symmetric form halves the stops into the first half of the range and appends a
		// mirrored copy. Neighbouring stops with an equal position collapse into one.
		if (symmetric)
		{
			// Counts runs of consecutive stops with an equal position. Chrome II, with 8 stops
			// and all values distinct, gives 8.
			int num = 1;
			for (int i = 1; i < array.Length; i++)
			{
				// Only neighbours are compared, so equal positions separated by a different one
				// count as separate runs.
				if (array[i].Position() != array[i - 1].Position())
				{
					num++;
				}
			}
			// The kept stop at 0.5 becomes the shared middle and is not mirrored, so the total is 2n
			// - 1. For example, 4 kept stops give 7.
			int num2 = num * 2 - 1;
			// The length is fixed before filling, so the collecting loop below must write exactly
			// num entries, one per run, and the mirroring loop the remaining num - 1.
			FillTypes.GradientStop[] array2 = new FillTypes.GradientStop[num2];
			// Holds the last source stop that was kept; starting at null makes sure the first stop
			// is always written.
			FillTypes.GradientStop atx = null;
			int j = 0;
			int num3 = 0;
			while (j < array.Length)
			{
				FillTypes.GradientStop atx2 = array[j];
				// A stop is kept only when its position differs from the last kept one, which
				// matches the run count above, so within a run the first stop and its colour win.
				if (atx == null || atx2.Position() != atx.Position())
				{
					// Positions are halved into 0 to 0.5; with reverse they are flipped first, so
					// Daybreak's 0, 0.4, 0.7, 1 become 0.5, 0.3, 0.15, 0 instead of 0, 0.2, 0.35,
					// 0.5.
					array2[num3++] = new FillTypes.GradientStop(((!reverse) ? atx2.Position() : (1f - atx2.Position())) / 2f, atx2.Color());
					atx = atx2;
				}
				j++;
			}
			// Appends 1 - v for the n - 1 kept stops other than the middle, in the same order.
			// Daybreak adds 1, 0.8, 0.65 after 0, 0.2, 0.35, 0.5.
			for (int k = num; k < num2; k++)
			{
				// The offset skips the entry that already sits at 0.5. Without reverse that is the
				// last kept entry, and with reverse the first, since each table starts at 0 and
				// ends at 1. Reversed Daybreak reads entries 1 to 3 and appends 0.7, 0.85, 1,
				// giving 0.5, 0.3, 0.15, 0, 0.7, 0.85, 1.
				FillTypes.GradientStop atx3 = array2[k - num + (reverse ? 1 : 0)];
				// Colours are copied unchanged; only the position is mirrored around 0.5.
				array2[k] = new FillTypes.GradientStop(1f - atx3.Position(), atx3.Color());
			}
			return array2;
		}
		return array;
	}

	/// <summary>
	/// Shorthand for the plain, unreversed table, which is handed back directly rather than copied.
	/// </summary>
	internal static FillTypes.GradientStop[] GetPresetStops(SpreadsheetGear.Shapes.PresetGradientType presetType)
	{
		return GradientPresets.GetPresetStops(presetType, false, false);
	}

	/// <summary>
	/// Identifies which preset a stop list equals, returning Mixed when none matches. Only exact
	/// table contents match, so a symmetric or reversed list built above yields Mixed unless it
	/// equals some table.
	/// </summary>
	internal static SpreadsheetGear.Shapes.PresetGradientType GetPresetType(System.Collections.Generic.IList<FillTypes.GradientStop> stops)
	{
		// Tables are tried in index order and the first equal one wins, so the result is the
		// lowest matching index.
		for (int i = 0; i < GradientPresets.Presets.Length; i++)
		{
			// Positions are compared by passing both through StopPosition.ᜀ and then
			// StopPosition.ᜁ rather than by raw float equality, and colours are compared with
			// Equals. Tables that share every position, such as ChromeIIStops, DesertStops and
			// GoldIIStops, are told apart only by colour.
			if (ArrayHelper.SequenceEqualsBy<FillTypes.GradientStop>(GradientPresets.Presets[i], stops, (FillTypes.GradientStop left, FillTypes.GradientStop right) => GradientStopHelpers.StopPosition.ᜁ(GradientStopHelpers.StopPosition.ᜀ(left.Position()), GradientStopHelpers.StopPosition.ᜀ(right.Position())) && left.Color().Equals(right.Color())))
			{
				return (SpreadsheetGear.Shapes.PresetGradientType)i;
			}
		}
		// Reached when no table in Presets equals the given list.
		return SpreadsheetGear.Shapes.PresetGradientType.Mixed;
	}

	/// <summary>
	/// Each stop table lists positions in ascending order from 0 to 1. The symmetric path in
	/// GetPresetStops relies on the first stop being at 0 and the last at 1 to place the shared
	/// middle at 0.5.
	/// </summary>
	private static readonly FillTypes.GradientStop[] BrassStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 8541696),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.13f), 16754688),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.28f), 8541696),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.43f), 16754688),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.58f), 8541696),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.72f), 16754688),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.87f), 8541696),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 16754688)
	};

	/// <summary>
	/// Shares all six positions with WheatStops, so only the colours separate the two when
	/// GetPresetType compares lists.
	/// </summary>
	private static readonly FillTypes.GradientStop[] CalmWaterStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 13421823),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.18f), 10079487),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.36f), 10053375),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.61f), 13408767),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.82f), 10079487),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 13421823)
	};

	/// <summary>
	/// Nine stops with distinct positions, so its symmetric form has 9 * 2 - 1 = 17 entries.
	/// </summary>
	private static readonly FillTypes.GradientStop[] ChromeStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 16777215),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.16f), 2039583),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.18f), 16777215),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.42f), 6513507),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.53f), 13619151),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.66f), 13619151),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.76f), 2039583),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.79f), 16777215),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 8355711)
	};

	private static readonly FillTypes.GradientStop[] ChromeIIStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 13355979),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.13f), 6250335),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.21f), 6250335),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.63f), 16777215),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.67f), 11711154),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.69f), 2697513),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.82f), 7829367),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 15395562)
	};

	private static readonly FillTypes.GradientStop[] DaybreakStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 6201087),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.4f), 8766207),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.7f), 12900075),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 16772090)
	};

	private static readonly FillTypes.GradientStop[] DesertStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 16555979),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.13f), 16298057),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.21f), 16298057),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.63f), 16705522),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.67f), 16339616),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.69f), 12912713),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.82f), 11812485),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 16298057)
	};

	private static readonly FillTypes.GradientStop[] EarlySunsetStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 130),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.3f), 6684815),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.65f), 12189798),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.9f), 16711680),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 16744960)
	};

	private static readonly FillTypes.GradientStop[] FireStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 16773632),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.45f), 16742912),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.7f), 16712448),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 5048328)
	};

	private static readonly FillTypes.GradientStop[] FogStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 8685764),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.53f), 13950719),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.83f), 13950719),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 9874324)
	};

	private static readonly FillTypes.GradientStop[] GoldStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 15129772),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.12f), 15128458),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.3f), 13085772),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.45f), 15128458),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.77f), 13085772),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 15129772)
	};

	private static readonly FillTypes.GradientStop[] GoldIIStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 16508078),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.13f), 12423722),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.21f), 12423722),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.63f), 16508078),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.67f), 12423722),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.69f), 8609303),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.82f), 10651977),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 16442295)
	};

	private static readonly FillTypes.GradientStop[] HorizonStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 14478325),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.08f), 8628163),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.13f), 7770041),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.21f), 8628163),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.52f), 16777215),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.56f), 10249571),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.58f), 8400941),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.71f), 12603982),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.94f), 15456980),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 5580316)
	};

	/// <summary>
	/// Its symmetric form without reverse has positions 0, 0.1, 0.25, 0.375, 0.45, 0.5, then the
	/// mirrored 1, 0.9, 0.75, 0.625, 0.55, for 6 * 2 - 1 = 11 entries.
	/// </summary>
	private static readonly FillTypes.GradientStop[] LateSunsetStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 0),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.2f), 64),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.5f), 4194368),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.75f), 9371712),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.9f), 15889152),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 16760576)
	};

	private static readonly FillTypes.GradientStop[] MahoganyStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 14070172),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.3f), 13934188),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.7f), 10900776),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 6696978)
	};

	/// <summary>
	/// With three stops this is the smallest table; its symmetric form has five entries at 0, 0.25,
	/// 0.5, 1, 0.75.
	/// </summary>
	private static readonly FillTypes.GradientStop[] MossStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 14543823),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.5f), 10270830),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 1403667)
	};

	private static readonly FillTypes.GradientStop[] NightfallStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 0),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.4f), 660108),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.7f), 1580231),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.88f), 7341524),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 9190801)
	};

	private static readonly FillTypes.GradientStop[] OceanStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 251048),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.25f), 2217696),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.75f), 34790),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 23743)
	};

	private static readonly FillTypes.GradientStop[] ParchmentStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 16773073),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.65f), 15789013),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 13747103)
	};

	private static readonly FillTypes.GradientStop[] PeacockStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 3381759),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.16f), 52428),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.47f), 10066431),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.6f), 3041170),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.71f), 3355596),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.81f), 1143039),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 26265)
	};

	private static readonly FillTypes.GradientStop[] RainbowStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 10879915),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.21f), 530939),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.35f), 1740104),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.52f), 16776960),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.73f), 15613719),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.88f), 15210342),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 10879915)
	};

	private static readonly FillTypes.GradientStop[] RainbowIIStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 16724889),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.25f), 16737843),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.5f), 16776960),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.75f), 108431),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 3368703)
	};

	/// <summary>
	/// Uses the same positions as BrassStops, so GetPresetType separates the two by colour only.
	/// </summary>
	private static readonly FillTypes.GradientStop[] SapphireStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 130),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.13f), 18431),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.28f), 130),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.43f), 18431),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.58f), 130),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.72f), 18431),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.87f), 130),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 18431)
	};

	private static readonly FillTypes.GradientStop[] SilverStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 16777215),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.07f), 15132390),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.32f), 8225942),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.47f), 15132390),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.85f), 8225942),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 15132390)
	};

	private static readonly FillTypes.GradientStop[] WheatStops = new FillTypes.GradientStop[]
	{
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0f), 16509639),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.18f), 16705522),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.36f), 16435069),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.61f), 16492925),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(0.82f), 16503964),
		CreateStop(GradientStopHelpers.StopPosition.ᜀ(1f), 16705522)
	};

	/// <summary>
	/// The index of each table here is the PresetGradientType value it stands for, so reordering or
	/// inserting entries changes which stops every enum value gets. It must stay declared after the
	/// tables, because static field initializers run in text order and fields declared later would
	/// still be null when read.
	/// </summary>
	private static readonly FillTypes.GradientStop[][] Presets = new FillTypes.GradientStop[][]
	{
		BrassStops,
		CalmWaterStops,
		ChromeStops,
		ChromeIIStops,
		DaybreakStops,
		DesertStops,
		EarlySunsetStops,
		FireStops,
		FogStops,
		GoldStops,
		GoldIIStops,
		HorizonStops,
		LateSunsetStops,
		MahoganyStops,
		MossStops,
		NightfallStops,
		OceanStops,
		ParchmentStops,
		PeacockStops,
		RainbowStops,
		RainbowIIStops,
		SapphireStops,
		SilverStops,
		WheatStops
	};
}

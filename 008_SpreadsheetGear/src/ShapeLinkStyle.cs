/// <summary>
/// A chart layout that holds an optional PictureShape link. ReleaseLink calls irz on the held link
/// and clears it, and it does nothing when no link is held.
/// </summary>
internal class ShapeLinkStyle : ChartLayout
{
	internal bool HasLink()
    {
    	return this.Link() != null;
    }


	internal PictureShape Link()
	{
		return this.link;
	}

	internal void SetLink(PictureShape A_0)
	{
		this.link = A_0;
	}

	internal void ReleaseLink()
	{
		if (this.link != null)
		{
			this.link.irz();
			this.link = null;
		}
	}

	internal override ElementKind2 Kind()
	{
		return ElementKind2.ᜆ;
	}

    private PictureShape link;
}

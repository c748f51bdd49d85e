/// <summary>
/// Chart object subclass that adds only a parameterless constructor to its base.
/// </summary>
internal class SceneNode : UIElement.RendererBase.ChartObjectBase
{
    public SceneNode() 
	{
	}
}

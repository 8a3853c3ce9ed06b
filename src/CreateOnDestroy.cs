/// <summary>
/// Created by Tools.DestroyWithCreates just before the object is destroyed.
/// </summary>
public class CreateOnDestroy : CreateOnPosition
{
}

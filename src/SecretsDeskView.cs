/// <summary>
/// Adds nothing to View; all of its behaviour comes from the base class.
/// </summary>
public class SecretsDeskView : View
{
}

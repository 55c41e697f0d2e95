/// <summary>
/// Receives an event raised by a component, with its type and value.
/// </summary>
public interface IComponentEventReceiver
{
    void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value);
}

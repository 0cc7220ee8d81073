/// <summary>
/// Receives InputEvents from InputDispatcher once registered with it.
/// </summary>
public interface IInputResponder
{
	void ProcessInput (InputEvent e);
}

public enum InputEventState
{
	BEGIN,
	UPDATE,
	END
}

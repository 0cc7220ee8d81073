/// <summary>
/// Receives InputEvent2Ds from InputDispatcher2D once registered with it.
/// </summary>
public interface IInputResponder2D
{
	void ProcessInput (InputEvent2D e);
}

public enum InputEventState2D
{
	BEGAN,
	UPDATE,
	END
}

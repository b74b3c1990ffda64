/// <summary>
/// Declares the three gaze callbacks a responder implements: enter, exit and trigger.
/// </summary>
public interface ICardboardGazeResponder
{
    void OnGazeEnter();

    void OnGazeExit();

    void OnGazeTrigger();
}

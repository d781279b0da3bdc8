/*
 * The contract a simulated component meets with the host. It covers the lifecycle from initialise
 * to finalise, SVG setup, pin wiring, time stepping with pin sweeps, drawing and animation, halt
 * and resume, mouse and key input, and method calls by name.
 */
namespace com.solvaria.interfaces
{
  public interface IopenBELNONORInterface
  {
    int PinCount { get; }

    double CurrentTime { get; }

    string ConfigXML { get; }

    IopenVBBRTI RTI { get; set; }

    bool Visible { set; }

    int ComponentId { get; set; }

    object BELNONORComponent { get; set; }

    bool Micro { get; }

    bool DualMicro { get; }

    void initialise();

    void finalise();

    bool IsPublishing { set; }

    void propertyChanged();

    void initSVGRenderer();

    void initSVGRendererOverlay();

    void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors);

    /// <summary>
    /// Returns a double, and is given the IopenBELNONORStepInfo that carries forecast and elapsed
    /// times.
    /// </summary>
    double step(double timeStep, IopenBELNONORStepInfo stepInfo);

    void sweepPins(double elapsedTime);

    bool sweepFinal();

    bool draw();

    bool animate();

    void ripUp();

    void reset();

    void halt();

    void resumeFromHalt();

    /// <summary>
    /// Mouse coordinates are floats here.
    /// </summary>
    void mouseClick(int button, float x, float y);

    void mouseDoubleClick(int button, float x, float y);

    /// <summary>
    /// Unlike the other mouse calls, mouseDown returns a bool.
    /// </summary>
    bool mouseDown(int button, float x, float y);

    void mouseUp(int button, float x, float y);

    void mouseMoved(int button, float x, float y);

    IRectangle Bounds { get; set; }

    /// <summary>
    /// Each key call takes a key code and an ASCII value and returns a bool.
    /// </summary>
    bool keyPressed(int keyCode, int ASCII);

    bool keyDown(int keyCode, int ASCII);

    bool keyUp(int keyCode, int ASCII);

    void Dipose();

    void startRuntime();

    object invokeMethod(string methodName, object[] args);

    string Description { get; set; }

    bool drawDirect(IGraphics g, double zoom, int orientation, int x, int y, int width, int height);

    bool IsSchematic { get; }
  }
}

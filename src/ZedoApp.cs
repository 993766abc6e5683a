public class ZedoApp : thelab.mvc.BaseApplication
{
    /// <summary>
    /// Set by the scene, not looked up at run time.
    /// </summary>
    public ModelZedo model;
    public ControllerZedo controller;
}

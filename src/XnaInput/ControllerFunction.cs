/*
 * Declares InputMethod, a delegate type for parameterless methods returning a float.
 */
namespace XnaInput
{
    public delegate float InputMethod();
}

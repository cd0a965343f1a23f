/*
 * Names audio endpoint kinds; the output, render, input and capture names alias Speaker or
 * Microphone.
 */
namespace CommonInterfaceInfrastructure
{
    public enum AudioDeviceType
    {
        None = 0,
        Speaker,
        Microphone,
        AudioOutput = Speaker,
        RenderDevice = Speaker,
        AudioInput = Microphone,
        CaptureDevice = Microphone,
        Input = Microphone,
    }
}

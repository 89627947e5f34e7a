/*
 * Opus codec settings whose numeric values match the integer constants of the Opus C API.
 */
namespace POpusCodec.Enums
{
    public enum Bandwidth
    {
        Narrowband = 1101,
        Mediumband = 1102,
        Wideband = 1103,
        SuperWideband = 1104,
        Fullband = 1105,
    }

    public enum Channels
    {
        Mono = 1,
        Stereo = 2,
    }

    /// <summary>
    /// Each value is twice the frame duration in milliseconds: Delay2dot5ms is 5 and Delay60ms is
    /// 120.
    /// </summary>
    public enum Delay
    {
        Delay2dot5ms = 5,
        Delay5ms = 10,
        Delay10ms = 20,
        Delay20ms = 40,
        Delay40ms = 80,
        Delay60ms = 120,
    }

    /// <summary>
    /// NoForce is -1000, the same number as SignalHint.Auto, while Mono and Stereo equal their
    /// channel counts.
    /// </summary>
    public enum ForceChannels
    {
        NoForce = -1000,
        Mono = 1,
        Stereo = 2,
    }

    public enum OpusApplicationType
    {
        Voip = 2048,
        Audio = 2049,
        RestrictedLowDelay = 2051,
    }

    /// <summary>
    /// Each value is the sampling rate in hertz.
    /// </summary>
    public enum SamplingRate
    {
        Sampling08000 = 8000,
        Sampling12000 = 12000,
        Sampling16000 = 16000,
        Sampling24000 = 24000,
        Sampling48000 = 48000,
    }

    public enum SignalHint
    {
        Auto = -1000,
        Voice = 3001,
        Music = 3002,
    }
}

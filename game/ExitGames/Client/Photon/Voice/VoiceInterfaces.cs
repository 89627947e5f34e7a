/*
 * Declares the contracts of a voice pipeline. Audio input either fills a caller's buffer
 * (IDataReader) or pushes sample arrays to a registered callback (IAudioPusher). Every decoder
 * takes a VoiceInfo in Open, then either accepts input with no return value (IDecoderQueued) or
 * returns decoded arrays from each call (IDecoderDirect). Encoders likewise either yield output
 * segments from GetOutput or return them from the encode call itself. IVoiceFrontend is internal
 * to the assembly; it assigns channels and sends voice info, removals and encoded frames.
 */
using ExitGames.Client.Photon.Voice;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Voice
{
    public interface IAudioSource : IDisposable
    {
        int SamplingRate { get; }
        int Channels { get; }
    }
    public interface IAudioPusher<T> : IAudioSource, IDisposable
    {
        /// <summary>
        /// The delegate receives each pushed sample array, and the LocalVoice is passed in
        /// alongside it.
        /// </summary>
        void SetCallback(Action<T[]> callback, LocalVoice localVoice);
    }
    public interface IDataReader<T> : IDisposable
    {
        bool Read(T[] buffer);
    }
    public interface IServiceable
    {
        void Service(LocalVoice localVoice);
    }
    public interface ILocalVoiceAudio
    {
        AudioUtil.IVoiceDetector VoiceDetector { get; }
        AudioUtil.ILevelMeter LevelMeter { get; }
        bool VoiceDetectorCalibrating { get; }
        void VoiceDetectorCalibrate(int durationMs);
    }
    public interface ILogger
    {
        void LogError(string fmt, params object[] args);

        void LogWarning(string fmt, params object[] args);

        void LogInfo(string fmt, params object[] args);

        void LogDebug(string fmt, params object[] args);
    }
    internal interface IVoiceFrontend : ILogger
    {
        int AssignChannel(VoiceInfo v);
        bool IsChannelJoined(int channelId);
        void SendVoicesInfo(IEnumerable<LocalVoice> voices, int channelId, int targetPlayerId);
        void SendVoiceRemove(LocalVoice voice, int channelId, int targetPlayerId);
        /// <summary>
        /// Only the ArraySegment's offset and count mark out the payload, so the backing array can
        /// be larger than the frame.
        /// </summary>
        void SendFrame(ArraySegment<byte> data, byte evNumber, byte voiceId, int channelId, LocalVoice localVoice);
        string ChannelIdStr(int channelId);
        string PlayerIdStr(int playerId);
        void SetDebugEchoMode(LocalVoice v);
    }
    public interface IDecoder : IDisposable
    {
        void Open(VoiceInfo info);
    }
    public interface IDecoderQueued : IDecoder, IDisposable
    {
        void Decode(byte[] buf);
    }
    public interface IDecoderDirect : IDecoder, IDisposable
    {
        byte[] DecodeToByte(byte[] buf);
        float[] DecodeToFloat(byte[] buf);
        short[] DecodeToShort(byte[] buf);
    }
    public interface IDecoderQueuedOutputImageNative : IDecoderQueued, IDecoder, IDisposable
    {
        ExitGames.Client.Photon.Voice.ImageFormat OutputImageFormat { get; set; }
        ExitGames.Client.Photon.Voice.Flip OutputImageFlip { get; set; }
        Func<int, int, IntPtr> OutputImageBufferGetter { get; set; }
        OnImageOutputNative OnOutputImage { get; set; }
    }
    public enum ImageFormat
    {
        I420,
        YV12,
        Android420,
        RGBA,
        ABGR,
        BGRA,
        ARGB
    }
    public enum Rotation
    {
        /// <summary>
        /// Each value equals its angle in degrees, so (int)Rotation.Rotate90 is 90 and no lookup
        /// table is needed.
        /// </summary>
        Rotate0 = 0,
        Rotate90 = 90,
        Rotate180 = 180,
        Rotate270 = 270,
    }
    /// <summary>
    /// Stride is passed separately from width because image rows may be padded beyond their pixel
    /// width.
    /// </summary>
    public delegate void OnImageOutputNative(IntPtr buf, int width, int height, int stride);
    public interface IEncoderQueued : IEncoder, IDisposable
    {
        IEnumerable<ArraySegment<byte>> GetOutput();
    }
    public interface IEncoderDataFlowDirect<T> : IEncoderDataFlow<T>, IEncoder, IDisposable
    {
        ArraySegment<byte> EncodeAndGetOutput(T[] buf);
    }
    public interface IEncoderNativeImageDirect : IEncoder, IDisposable
    {
        /// <summary>
        /// buf and stride are arrays so that planar formats such as I420 can supply one pointer and
        /// one stride per plane.
        /// </summary>
        IEnumerable<ArraySegment<byte>> EncodeAndGetOutput(IntPtr[] buf, int width, int height, int[] stride, ImageFormat imageFormat, ExitGames.Client.Photon.Voice.Rotation rotation, ExitGames.Client.Photon.Voice.Flip flip);
    }
}

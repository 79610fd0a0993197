using System;
using System.Collections.ObjectModel;

namespace TALRANIA.ProtocolFraming
{
    /// <summary>
    /// Marker for the data of one frame. Every use casts to the concrete type.
    /// </summary>
    public interface IFramingData
    {
    }

    /// <summary>
    /// A framing: a character-driven parser that raises OnNewFrame with a copy of each complete
    /// frame, and a writer for the same layout.
    /// </summary>
    public interface IFraming
    {
        IFramingData FramingData { get; set; }
        void InitStateMachine();
        void ResetStateMachine();
        /// <summary>True while a frame is still being read, false once it has ended.</summary>
        bool ProcessStream(char dataByte);
        string CreateFrame(IFramingData frameData);
        /// <summary>The UTF-8 bytes of the frame; dummy only selects this overload.</summary>
        byte[] CreateFrame(IFramingData frameData, int dummy);
        /// <summary>Null for a framing without children.</summary>
        Collection<IFraming> ChildFramings { get; }
        event EventHandler<NewFrameEventArgs> OnNewFrame;
    }
}

using System;
using System.Collections.ObjectModel;

namespace TALRANIA.ProtocolFraming.IqpFraming
{
    /// <summary>
    /// The IQP files name these types both plainly and as IqpFraming.IFramingData, so they live in
    /// this namespace too. IQP data is also a TALRANIA.ProtocolFraming.IFramingData, which is what
    /// NewFrameEventArgs carries.
    /// </summary>
    public interface IFramingData : TALRANIA.ProtocolFraming.IFramingData
    {
    }

    /// <summary>
    /// The IQP framing contract: the same members as TALRANIA.ProtocolFraming.IFraming, typed
    /// with the IQP interfaces.
    /// </summary>
    public interface IFraming
    {
        IFramingData FramingData { get; set; }
        void InitStateMachine();
        void ResetStateMachine();
        bool ProcessStream(char dataByte);
        string CreateFrame(IFramingData frameData);
        byte[] CreateFrame(IFramingData frameData, int dummy);
        Collection<IFraming> ChildFramings { get; }
        event EventHandler<NewFrameEventArgs> OnNewFrame;
    }

    /// <summary>
    /// Common base of the IQP framings. It holds no state; each framing keeps its own.
    /// </summary>
    public class FramingStuffs
    {
    }
}

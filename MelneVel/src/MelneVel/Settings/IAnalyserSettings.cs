/*
 * Base settings contract: an analyser mode byte and copying from another instance.
 */
namespace MelneVel.Settings
{
    public interface IAnalyserSettings
    {
        void CopyFrom(IAnalyserSettings iSettings);

        byte AnalyserMode
        {
            get;
            set;
        }
    }
}

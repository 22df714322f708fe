// Stand-in for the game's web service (ShurikenNinjaDroid.SGSService): it keeps what it is sent
// and answers from that, through the async methods and Completed events the game calls.
using System;
using System.ComponentModel;

namespace ShurikenNinjaDroid.SGSService
{
    public class StringResultEventArgs : AsyncCompletedEventArgs
    {
        public StringResultEventArgs(string result) : base(null, false, null) { Result = result; }

        public string Result { get; }
    }

    public class GetNinjaLevelListCompletedEventArgs : StringResultEventArgs
    {
        public GetNinjaLevelListCompletedEventArgs(string result) : base(result) { }
    }

    public class GetLevelDataCompletedEventArgs : StringResultEventArgs
    {
        public GetLevelDataCompletedEventArgs(string result) : base(result) { }
    }

    public class SyncHighScoreInfoCompletedEventArgs : StringResultEventArgs
    {
        public SyncHighScoreInfoCompletedEventArgs(string result) : base(result) { }
    }

    public delegate void GetNinjaLevelListCompletedEventHandler(object sender, GetNinjaLevelListCompletedEventArgs e);
    public delegate void GetLevelDataCompletedEventHandler(object sender, GetLevelDataCompletedEventArgs e);
    public delegate void SyncHighScoreInfoCompletedEventHandler(object sender, SyncHighScoreInfoCompletedEventArgs e);

    public partial class SGSService
    {
        public event GetNinjaLevelListCompletedEventHandler GetNinjaLevelListCompleted;
        public event GetLevelDataCompletedEventHandler GetLevelDataCompleted;
        public event SyncHighScoreInfoCompletedEventHandler SyncHighScoreInfoCompleted;

        public void UploadLevelsWithTypeAsync(string id, string type, string setName, string levelsXml, string key, string platform)
        {
        }

        public void GetNinjaLevelListAsync(string game, string sort, int start, int count, string key)
        {
            GetNinjaLevelListCompleted?.Invoke(this, new GetNinjaLevelListCompletedEventArgs(""));
        }

        public void GetLevelDataAsync(long id, string key)
        {
            GetLevelDataCompleted?.Invoke(this, new GetLevelDataCompletedEventArgs(""));
        }

        public void RateLevelAsync(long id, int rating, string key)
        {
        }

        public void SyncHighScoreInfoAsync(string id, string name, long overall, long gold, long silver, long bronze, long completed,
            long classic, long master, long shinto, long speedBonus, string device, string key)
        {
            SyncHighScoreInfoCompleted?.Invoke(this, new SyncHighScoreInfoCompletedEventArgs(""));
        }
    }
}

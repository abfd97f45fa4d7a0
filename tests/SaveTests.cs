using System.Collections.Generic;
using System.IO;
using ELROREL.Core.Manager;
using Xunit;

namespace Tests
{
    public class SaveTests : MenuTestBase
    {
        private static void AssertDefaults()
        {
            Assert.Equal(0, data.gold);
            Assert.Equal(0, data.bestScore);
            Assert.Equal(-1, data.selectCarID);
            Assert.Equal(new List<int> { 1 }, data.ownedCarIDs);
            Assert.True(data.isEnableListener);
            Assert.StartsWith("Player", data.nickname);
            Assert.Equal("Car_1(Clone)", yourCar);
        }

        [Fact]
        public void MissingOrBrokenSaveStartsFromTheDefaults()
        {
            Boot();
            AssertDefaults();
            Assert.Contains("lab_Gold=\"0\"", Do("show"));
            string broken = prefsPath + ".broken.json";
            File.WriteAllText(broken, "{\"_data\":\"{\\\"gold\\\":5,\"}");
            try
            {
                Example.Host.Boot(broken);
                Do("wait 1");
                AssertDefaults();
            }
            finally
            {
                File.Delete(broken);
            }
        }

        [Fact]
        public void TimersCountRepeatForeverAndStopFromTheirCallback()
        {
            TimerManager timers = new TimerManager();
            int once = 0, thrice = 0, forever = 0, stopped = 0;
            timers.Regist(t => once++, 1f);
            timers.Regist(t => thrice++, 1f, 3);
            timers.Regist(t => forever++, 0.5f, -1);
            timers.Regist(t =>
            {
                stopped++;
                t.state = TimerStateType.Stop;
            }, 1f, -1);
            timers.Update(0.9f);
            Assert.Equal(0, once + thrice + stopped);
            Assert.Equal(1, forever);
            timers.Update(2.6f);
            Assert.Equal(1, once);
            Assert.Equal(3, thrice);
            Assert.Equal(1, stopped);
            Assert.Equal(7, forever);
            for (int i = 0; i < 10; i++)
            {
                timers.Update(1f);
            }
            Assert.Equal(1, once);
            Assert.Equal(3, thrice);
            Assert.Equal(1, stopped);
            Assert.Equal(27, forever);
            timers.RemoveAll();
            timers.Update(5f);
            Assert.Equal(27, forever);
        }
    }
}

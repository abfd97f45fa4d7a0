/*
 * Checks that both a missing save and one whose inner data cannot be parsed leave the game at its
 * default data.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    public class SaveTests : MenuTestBase
    {
        /// <summary>
        /// The default selectCarID is -1, yet Car_1 is spawned, so an unset choice falls back to
        /// car 1.
        /// </summary>
        private static void assertDefaults()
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
            assertDefaults();
            Assert.Contains("lab_Gold=\"0\"", Do("show"));
            string broken = prefsPath + ".broken.json";
            // The inner _data string stops after a trailing comma, so it is incomplete JSON and
            // its gold of 5 must not load.
            File.WriteAllText(broken, "{\"_data\":\"{\\\"gold\\\":5,\"}");
            try
            {
                Example.Host.Boot(broken);
                Do("wait 1");
                assertDefaults();
            }
            finally
            {
                // The broken file is deleted even when an assert fails, so later boots do not see
                // it.
                File.Delete(broken);
            }
        }
    }
}

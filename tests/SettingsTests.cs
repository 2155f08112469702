using Core.Logic;
using Core.Logic.Managers;
using Xunit;

namespace Tests
{
    [Collection("Player")]
    public class SettingsTests
    {
        /// <summary>
        /// Default club names follow the language, a custom one stays and is found by its name;
        /// a name nobody has gives the undefined club, and Reset drops the custom names.
        /// </summary>
        [Fact]
        public void ClubNamesAreCustomOrTheDefaultsOfTheLanguage()
        {
            Game.Start("LOGIN");
            var settingMgr = ServiceLocator.Get<SettingMgr>();
            settingMgr.settingInfo.SetClubNameWithType(CLUB_TYPE.IRON7, "My Iron");
            Assert.Equal("Driver 1", settingMgr.settingInfo.GetClubNameWithType(CLUB_TYPE.DRIVER1));

            settingMgr.OnJapToggle();
            string japanese = settingMgr.settingInfo.GetClubNameWithType(CLUB_TYPE.DRIVER1);
            Assert.NotEqual("Driver 1", japanese);
            Assert.Equal(CLUB_TYPE.DRIVER1, settingMgr.settingInfo.FindClubTypeWithName(japanese));
            Assert.Equal(CLUB_TYPE.IRON7, settingMgr.settingInfo.FindClubTypeWithName("My Iron"));
            Assert.Equal(CLUB_TYPE.UNDEFINED, settingMgr.settingInfo.FindClubTypeWithName("Nobody's club"));

            settingMgr.OnEngToggle();
            settingMgr.Reset();
            Assert.Equal("Iron 7", settingMgr.settingInfo.GetClubNameWithType(CLUB_TYPE.IRON7));
        }
    }
}

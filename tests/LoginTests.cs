using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("Player")]
    public class LoginTests
    {
        static void StartAgreed(bool noServer)
        {
            Game.Start("LOGIN", noServer: noServer);
            Game.Do("TermsOfServiceMenu.OnButtonActivePressed");
        }

        [Fact]
        public void SplashLeadsToTermsThenLoginOrToPregameWhenLoggedIn()
        {
            Game.Start("SPLASH");
            Game.Frames(Host.SplashScene.VIDEO_SECONDS + 0.5f);
            Assert.Equal("LOGIN", Game.Scene);
            Assert.Equal(new[] { "TermsOfServiceMenu" }, Game.Menus());

            ServerAPIMgr.SaveLogin("KEY-1");
            Game.Restart("SPLASH");
            Game.Do("SplashMenu.SkipIntro");
            Game.Frames(0.1f);
            Assert.Equal("PREGAME", Game.Scene);
        }

        [Fact]
        public void ContinueNeedsAgreeAndTheAgreementIsKept()
        {
            Game.Start("LOGIN");
            Assert.Equal("[button disabled]", Game.Line("btnActive"));
            Game.Do("TermsOfServiceMenu.OnAgreeToggles", "toggleAgree");
            Assert.Equal("[button]", Game.Line("btnActive"));
            Game.Do("TermsOfServiceMenu.OnAgreeToggles", "toggleDisagree");
            Assert.Equal("[button disabled]", Game.Line("btnActive"));
            Game.Do("TermsOfServiceMenu.OnAgreeToggles", "toggleAgree");
            Game.Do("TermsOfServiceMenu.OnButtonActivePressed");
            Assert.Equal(new[] { "TermsOfServiceMenu", "LoginSignupMenu" }, Game.Menus());

            Game.Restart("LOGIN");
            Assert.Equal(new[] { "TermsOfServiceMenu", "LoginSignupMenu" }, Game.Menus());
        }

        [Fact]
        public void LoginIsRefusedAndNothingIsSaved()
        {
            StartAgreed(false);
            Game.Do("LoginSignupMenu.OnBtnLoginPressed");
            Game.Do("LoginMenu.OnContinueButtonPressed");
            Assert.Equal("Please enter a valid serial number.", Game.Line("goError"));

            Game.Do("LoginMenu.OnContinueButtonPressed", "fieldRee=ABCD-1234");
            Game.Until(() => Game.Line("goError") == "Invalid serial number.");
            Assert.False(ServerAPIMgr.IsLogginIn());
            Assert.Equal("LOGIN", Game.Scene);
        }

        [Fact]
        public void LoginWithTheServerDownSaysNoConnection()
        {
            StartAgreed(true);
            Game.Do("LoginSignupMenu.OnBtnLoginPressed");
            Game.Do("LoginMenu.OnContinueButtonPressed", "fieldRee=ABCD-1234");
            Game.Until(() => Game.Line("goError") != null);
            Assert.Contains("connection", Game.Line("goError"), System.StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void SignupChecksEachSerialWithTheServer()
        {
            StartAgreed(false);
            Game.Do("LoginSignupMenu.OnBtnSignupPressed");
            Game.Do("SignupMenu.OnContinueButtonPressed", "ree1=AAAA-1111", "ree3=CCCC-3333");
            Game.Until(() => Game.Screen().Contains("ree3/ErrorText: Invalid serial number."));
            Assert.Contains("ree1/ErrorText: Invalid serial number.", Game.Screen());
            Assert.DoesNotContain("ree2/ErrorText", Game.Screen());
            Assert.DoesNotContain("/step1", Game.Screen());

            Game.Do("SignupMenu.OnBackButtonPressed");
            Game.Frames(0.1f);
            Assert.Equal(new[] { "TermsOfServiceMenu", "LoginSignupMenu" }, Game.Menus());
        }
    }
}

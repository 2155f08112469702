/*
 * Drives the splash and login scenes through the host's typed commands. The splash leads to the
 * terms menu, or to the pregame scene once a login is saved, and the continue button follows the
 * agree toggles, with the agreement surviving a restart. Login and signup serials are rejected by
 * the server while the test waits in real time for the replies, and with no server the login gives
 * a connection error. Signup's private info check is invoked by reflection.
 */
using System.Reflection;
using Core.UI;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("Player")]
    public class LoginTests
    {
        /// <summary>
        /// Leaves the caller past the terms step, with the login/signup menu reached through the
        /// continue press.
        /// </summary>
        static void StartAgreed(bool noServer)
        {
            Game.Start("LOGIN", noServer: noServer);
            Game.Do("TermsOfServiceMenu.OnButtonActivePressed");
        }

        [Fact]
        public void SplashLeadsToTermsThenLoginOrToPregameWhenLoggedIn()
        {
            Game.Start("SPLASH");
            // Simulated time runs half a second past the splash video's length, so the splash
            // moves on by itself.
            Game.Frames(Host.SplashScene.VIDEO_SECONDS + 0.5f);
            Assert.Equal("LOGIN", Game.Scene);
            Assert.Equal(new[] { "TermsOfServiceMenu" }, Game.Menus());

            // The key is saved before Restart, which keeps the same data folder, so the second
            // start finds it and goes to pregame.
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
            // Line returns the text after "btnActive: " in the screen dump, so the disabled state
            // can be read as text.
            Assert.Equal("[button disabled]", Game.Line("btnActive"));
            Game.Do("TermsOfServiceMenu.OnAgreeToggles", "toggleAgree");
            Assert.Equal("[button]", Game.Line("btnActive"));
            Game.Do("TermsOfServiceMenu.OnAgreeToggles", "toggleDisagree");
            Assert.Equal("[button disabled]", Game.Line("btnActive"));
            Game.Do("TermsOfServiceMenu.OnAgreeToggles", "toggleAgree");
            Game.Do("TermsOfServiceMenu.OnButtonActivePressed");
            // Continue adds the login/signup menu while the terms menu stays on the stack.
            Assert.Equal(new[] { "TermsOfServiceMenu", "LoginSignupMenu" }, Game.Menus());

            Game.Restart("LOGIN");
            // Both menus come back after a restart in the same data folder, which shows the
            // agreement was stored.
            Assert.Equal(new[] { "TermsOfServiceMenu", "LoginSignupMenu" }, Game.Menus());
        }

        [Fact]
        public void LoginIsRefusedAndNothingIsSaved()
        {
            StartAgreed(false);
            Game.Do("LoginSignupMenu.OnBtnLoginPressed");
            // With the field empty, the validation message appears at once, without any wait for a
            // server reply.
            Game.Do("LoginMenu.OnContinueButtonPressed");
            Assert.Equal("Please enter a valid serial number.", Game.Line("goError"));

            // The serial is passed as a name=value argument to the command.
            Game.Do("LoginMenu.OnContinueButtonPressed", "fieldRee=ABCD-1234");
            // The reply comes from another thread, so Until runs frames in real time for up to 10
            // seconds before failing.
            Game.Until(() => Game.Line("goError") == "Invalid serial number.");
            // A refused login stores no login and leaves the scene on LOGIN.
            Assert.False(ServerAPIMgr.IsLogginIn());
            Assert.Equal("LOGIN", Game.Scene);
        }

        [Fact]
        public void LoginWithTheServerDownSaysNoConnection()
        {
            StartAgreed(true);
            Game.Do("LoginSignupMenu.OnBtnLoginPressed");
            Game.Do("LoginMenu.OnContinueButtonPressed", "fieldRee=ABCD-1234");
            // The test waits for any error at all, then only checks that it contains "connection"
            // in any case.
            Game.Until(() => Game.Line("goError") != null);
            Assert.Contains("connection", Game.Line("goError"), System.StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void SignupChecksEachSerialWithTheServer()
        {
            StartAgreed(false);
            Game.Do("LoginSignupMenu.OnBtnSignupPressed");
            // The ree2 field is left empty: each filled serial gets its own error, the empty one
            // gets none, and the form does not advance to step 1.
            Game.Do("SignupMenu.OnContinueButtonPressed", "ree1=AAAA-1111", "ree3=CCCC-3333");
            Game.Until(() => Game.Screen().Contains("ree3/ErrorText: Invalid serial number.") && Game.Screen().Contains("ree1/ErrorText: Invalid serial number."));
            Assert.DoesNotContain("ree2/ErrorText", Game.Screen());
            Assert.DoesNotContain("/step1", Game.Screen());
            // An emptied field loses its error.
            Game.Do("SignupMenu.OnContinueButtonPressed", "ree1=", "ree2=BBBB-2222");
            // Waiting for ree2's error makes sure the second round of replies has arrived before
            // ree1's missing error is checked.
            Game.Until(() => Game.Screen().Contains("ree2/ErrorText"));
            Assert.DoesNotContain("ree1/ErrorText", Game.Screen());

            // Step 1 lies behind a valid serial, which the stand-in never gives: its check is called
            // directly. An empty first name beside a filled second name marks the row.
            InputField secondName = Kit.Get<InputField>(SignupMenu.Instance, "txtName2");
            secondName.text = "Taro";
            // CheckInfoValid is private, so it is called by reflection on the live menu instance,
            // and false means the info was refused.
            Assert.False((bool)typeof(SignupMenu).GetMethod("CheckInfoValid", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(SignupMenu.Instance, null));
            // The error marker is found as the ErrorText sibling under the field's parent.
            Assert.True(secondName.transform.parent.Find("ErrorText").gameObject.activeSelf);

            Game.Do("SignupMenu.OnBackButtonPressed");
            Game.Frames(0.1f);
            // Going back from signup returns to the terms and login/signup menus.
            Assert.Equal(new[] { "TermsOfServiceMenu", "LoginSignupMenu" }, Game.Menus());
        }
    }
}

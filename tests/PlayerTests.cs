using Core.UI;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Tests
{
    [Collection("Player")]
    public class PlayerTests
    {
        class Probe : MonoBehaviour
        {
            public string log = "";
            void Awake() => log += "A";
            void OnEnable() => log += "E";
            void Start() => log += "S";
            void Update() => log += "U";
            void OnDisable() => log += "D";
            void OnDestroy() => log += "X";
        }

        [Fact]
        public void MessagesRunInUnitysOrder()
        {
            Player.Reset();
            var go = new GameObject("probe");
            go.SetActive(false);
            var probe = go.AddComponent<Probe>();
            Assert.Equal("", probe.log);
            go.SetActive(true);
            Player.Frame(0.02f);
            go.SetActive(false);
            Object.Destroy(go);
            Player.Frame(0.02f);
            Assert.Equal("AESUDX", probe.log);
            Assert.True(go == null);
        }

        [Fact]
        public void MenusOpenOnTheStackAndCloseInStackOrder()
        {
            Game.Start("LOGIN");
            Game.Do("TermsOfServiceMenu.OnButtonActivePressed");
            Game.Do("LoginSignupMenu.OnBtnLoginPressed");
            Assert.Equal(new[] { "TermsOfServiceMenu", "LoginSignupMenu", "LoginMenu" }, Game.Menus());

            // Only the menu on top can be closed.
            Menu<LoginSignupMenu>.Close();
            Assert.Equal(3, Game.Menus().Count);
            Menu<LoginMenu>.Close();
            Menu<LoginSignupMenu>.Close();
            Game.Frames(0.1f);
            Assert.Equal(new[] { "TermsOfServiceMenu" }, Game.Menus());
            Assert.Null(Menu<LoginMenu>.Instance);
        }
    }
}

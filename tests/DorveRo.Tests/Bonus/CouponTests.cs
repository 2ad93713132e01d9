using System;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Bonus
{
    /// <summary>Redeeming a coupon from the lobby's side menu, against the stand-in backend.</summary>
    public class CouponTests : IDisposable
    {
        readonly Game lobby = new Game();

        public CouponTests() { lobby.ToHome(); }

        public void Dispose() { lobby.Dispose(); }

        static void PressOk(Dialog dialog)
        {
            Home.Press(dialog.okButton.GetComponent<BaseButton>());
        }

        /// <summary>The Home view's side menu's coupon button, a code typed, the dialog's Redeem button.</summary>
        Dialog Redeem(string code)
        {
            lobby.TapSideMenu("CouponButton");
            return Submit(code);
        }

        /// <summary>A code typed into the coupon dialog showing, and its Redeem button pressed; the next dialog.</summary>
        Dialog Submit(string code)
        {
            Assert.True(lobby.RunUntil(() => DialogManager.GetInstance().activeDialog is MobileCouponDialog));
            Dialog dialog = DialogManager.GetInstance().activeDialog;
            PlayerLoop.RunFrames(2);
            dialog.GetComponentInChildren<InputTextfield>().Text = code;
            Home.Press(Home.Button(dialog, "NP-redeemBtn"));
            Assert.True(lobby.RunUntil(() => DialogManager.GetInstance().activeDialog != null && DialogManager.GetInstance().activeDialog != dialog));
            return DialogManager.GetInstance().activeDialog;
        }

        [Fact]
        public void A_coupon_redeemed_from_the_coupon_dialog_credits_the_servers_chips_when_the_player_confirms()
        {
            long credits = lobby.Player.Credits;

            Dialog success = Redeem("FREECHIPS");
            Assert.IsType<CouponRedeemedSuccessfullyDialog>(success);
            Assert.Contains("FREECHIPS", lobby.Player.RedeemedCoupons);
            Assert.True(lobby.Player.Credits > credits);
            Assert.Equal(credits, (long)PlayerProgressManager.GetInstance().creditsBalance);

            // The dialog shows its chip effect (its chip stack, which its close flies to the meter).
            Assert.True(lobby.RunUntil(() => GameObject.Find("ChipEffect") != null && success.okButton.GetComponent<BaseButton>().IsAcceptingInput));
            PressOk(success);
            Assert.Equal(lobby.Player.Credits, (long)PlayerProgressManager.GetInstance().creditsBalance);
            // The dialog's chip stack flies to the top bar's meter.
            Assert.True(lobby.RunUntil(() => ChipMeter.instance.meterRollUp.displayedValue == lobby.Player.Credits), "the top bar's meter does not show the server's chips");

            // OK pressed as soon as it takes a press, while the dialog still grows: the chips still fly, and game time runs.
            success = Redeem("WELCOME");
            MetaJobs.StoreJobTests.Tap(lobby, success.okButton.GetComponent<BaseButton>());
            Assert.True(lobby.RunUntil(() => ChipMeter.instance.meterRollUp.displayedValue == lobby.Player.Credits), "an early OK's chips do not reach the meter");
            Assert.True(lobby.RunUntil(() => success == null), "the dialog stays");
            Assert.NotEqual(0, Time.timeScale);
        }
    
        [Fact]
        public void A_code_of_the_minimum_four_characters_is_redeemed()
        {
            lobby.Server.State.Coupons["GIFT"] = 5000;
            lobby.TapSideMenu("CouponButton");
            Assert.True(lobby.RunUntil(() => DialogManager.GetInstance().activeDialog is MobileCouponDialog));
            Dialog dialog = DialogManager.GetInstance().activeDialog;
            PlayerLoop.RunFrames(2);
            dialog.GetComponentInChildren<InputTextfield>().Text = "GIFT";
            MetaJobs.StoreJobTests.Tap(lobby, Home.Button(dialog, "NP-redeemBtn"));   // by a finger, which a disabled Redeem ignores
            Assert.True(lobby.RunUntil(() => DialogManager.GetInstance().activeDialog is CouponRedeemedSuccessfullyDialog), "the code was not redeemed");
            Assert.Contains("GIFT", lobby.Player.RedeemedCoupons);
        }

        [Fact]
        public void A_malformed_code_is_refused_by_the_client_and_the_fifth_failure_locks_the_coupon_dialog()
        {
            Dialog error = Redeem("FREE-CHIPS");
            Assert.Equal("CouponErrorDialog(Clone)", error.name);
            Assert.Equal(1, CouponManager.GetInstance().CurrentCouponErrors);
            // The texts of its keys (DIALOG_COUPON_ERROR3_TITLE, DIALOG_COUPON_INVALID), in English.
            Assert.Equal("INVALID COUPON", error.titleText.GetComponent<tk2dTextMesh>().text);
            Assert.StartsWith("That coupon code is not valid.", error.GetMessage());

            foreach (string code in new[] { "NOSUCHCODE", "OLDCHIPS", "FREE_CHIPS", "FREE CHIPS" })
            {
                PressOk(error);   // OK brings the coupon dialog back
                error = Submit(code);
                Assert.Equal("CouponErrorDialog(Clone)", error.name);
            }
            Assert.Empty(lobby.Player.RedeemedCoupons);
            Assert.Equal(5, CouponManager.GetInstance().CurrentCouponErrors);

            PressOk(error);
            Assert.True(lobby.RunUntil(() => DialogManager.GetInstance().activeDialog != null && DialogManager.GetInstance().activeDialog != error));
            Assert.Equal("GenericError(Clone)", DialogManager.GetInstance().activeDialog.name);   // "Too many tries"
        }
    }
}

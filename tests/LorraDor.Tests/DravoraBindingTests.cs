using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Dravora.Console.Api;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LorraDor.Tests
{
    /// <summary>
    /// The console SDK binding, through the JNI stand-in, reaching the SDK's Java side (stubs/Dravora.Java).
    /// </summary>
    public class DravoraBindingTests
    {
        class Listener : Java.Lang.Object, IDravoraResponseListener
        {
            public string Answer;
            public Java.Lang.Object Result;

            public void OnCancel() { Answer = "cancel"; }
            public void OnFailure(int errorCode, string errorMessage, Bundle optionalData) { Answer = "failure"; }
            public void OnSuccess(Java.Lang.Object result) { Answer = "success"; Result = result; }
        }

        // no console controller attached, so each frame the game's pad keeps the gamepad state (Back held
        // on the options dialog shows in it; a controller's buttons would replace it)
        [Fact]
        public void ConsolePadKeepsGamePadStateWithoutController()
        {
            GamePadState held = new GamePadState();
            new HostRun("wait 3000", HostRun.Tap("button_settings"), "wait 300",
                (System.Func<HostRun, string>)(run => { GamePad.BackButton = ButtonState.Pressed; return "wait 100"; }),
                (System.Func<HostRun, string>)(run =>
                {
                    held = run.Get<SyveRa.IBelbedorPad>().State;
                    GamePad.BackButton = ButtonState.Released;
                    return "wait 100";
                }),
                "quit");
            Assert.Null(DravoraController.GetControllerByPlayer(0));
            Assert.Equal(ButtonState.Pressed, held.Buttons.Back);
        }

        // the store stand-in answers through the binding; game data is kept
        [Fact]
        public void FacadeAnswersProductsUnpaidPurchaseNoReceiptsAndKeepsGameData()
        {
            DravoraFacade facade = DravoraFacade.Instance;
            facade.Init(new Android.App.Activity(), "test-developer");
            Assert.True(facade.IsInitialized);

            var products = new Listener();
            facade.RequestProductList(new List<Purchasable> { new Purchasable("coins_1000") }, products);
            var list = products.Result.JavaCast<JavaList<Product>>();
            Assert.Equal("success", products.Answer);
            Assert.Single(list);
            Assert.Equal("coins_1000", list[0].Identifier);

            var purchase = new Listener();
            facade.RequestPurchase(new Purchasable("coins_1000"), purchase);
            Assert.Equal("cancel", purchase.Answer);

            var receipts = new Listener();
            facade.RequestReceipts(receipts);
            Assert.Empty(new DravoraEncryptionHelper().ParseJSONReceiptResponse((string)receipts.Result.JavaCast<Java.Lang.String>()));

            facade.PutGameData("level", "3");
            Assert.Equal("3", facade.GetGameData("level"));
            Assert.Equal("3", facade.AllGameData["level"]);
        }
    }
}

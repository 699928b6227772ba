/*
 * Top-level game contract: a content manager is set, Initialize, Update and Draw form the game
 * loop, activation events and the back key are forwarded, and it reports the active state and
 * whether the game is finished.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

using System.Security.Cryptography;

namespace SyveRa
{
    public interface ISyveRaGame
    {    
        void SetContentManager(ContentManager contentManager);
        

        void OnDeactivated(object sender, EventArgs args);
        void OnActivated(object sender, EventArgs args);


        IGameState GetActiveState();

        void OnBackKey();

        bool GameFinished();

        // game loop:
        void Initialize();
        void Update();
        void Draw();

       
    }
}

/*
 * Supplies the game's object factory for the SyveRa injector. It holds a table of types whose
 * values start out null, plus two lookup methods that build new objects. Get<T> runs the requested
 * type through a fixed chain of exact type checks and returns a fresh instance of the matching
 * class. Interfaces such as IGameLoader, IBackgroundManager, IRankManager and IPurchaseManager
 * each map to one concrete class. GetNamed<T> first picks a family by the requested type (IModule,
 * ISpriteVis or IParameterEvent), then picks a class by an exact class-name string. Both methods
 * return the passed-in object unchanged when nothing matches, so the caller's fallback value
 * survives.
 */
using System;
using System.Collections.Generic;
using SyveRa;

namespace LorraDor
{
    //register all classes, which should be injected
    //classes which call the injector, should also be registered! ( eg. second call in GameState GetLoader() )
    internal class CustomTinject : ITinjectExtension
    {
        /// <summary>
        /// Exposes the same dictionary instance that the constructor fills, so a change made
        /// through this property shows up in m_singletons and the other way round.
        /// </summary>
        public Dictionary<Type, Object> Singletons { get { return m_singletons; } }

        /// <summary>
        /// Keyed by type, and every key is added with a null value. In the code here the keys are
        /// the only content; the values stay null unless something writes them through Singletons.
        /// </summary>
        protected Dictionary<Type, Object> m_singletons = new Dictionary<Type, Object>();

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the key is already present, so listing a
        /// type twice here makes construction fail. The keys are a subset of what Get&lt;T&gt; can
        /// build: classes such as LevelWaitStartState, LeaderboardState or MultiplierMover are
        /// built by Get&lt;T&gt; but have no key.
        /// </summary>
        public CustomTinject()
        {
            // Interface keys are registered by the interface type, which is also the type Get<T>
            // compares against, not by the concrete class that Get<T> creates for it.
            m_singletons.Add( typeof(IGameLoader),null);
            m_singletons.Add( typeof(IBackgroundManager),null);
            m_singletons.Add( typeof(ControlInput),null);
            m_singletons.Add( typeof(LevelState),null);
            m_singletons.Add( typeof(MenuState),null);
            m_singletons.Add( typeof(BulletManager),null);
            m_singletons.Add( typeof(Player),null);
            m_singletons.Add( typeof(PlayerWrapper),null);
            m_singletons.Add( typeof(CollisionSpriteManager),null);
            m_singletons.Add( typeof(LaserCollision),null);
            m_singletons.Add( typeof(LaserWrapper),null);
            m_singletons.Add( typeof(EnemyManager),null);
            m_singletons.Add( typeof(ExtraItemManager),null);
            m_singletons.Add( typeof(VoltageItemManager),null);
            m_singletons.Add( typeof(VoltageItemMover),null);
            m_singletons.Add( typeof(AttackStateManager),null);
            m_singletons.Add( typeof(Scoring),null);
            m_singletons.Add( typeof(BulletFormulaReleaseEvaluator),null);
            m_singletons.Add( typeof(MultiplierRenderer),null);
            m_singletons.Add( typeof(MultiplierManager),null);
            m_singletons.Add( typeof(IRankManager), null);
            m_singletons.Add( typeof(LevelLoader), null);
            m_singletons.Add( typeof(HudRenderer), null);
            m_singletons.Add( typeof(DataProxy), null);
            m_singletons.Add( typeof(ApprequestManager), null);
            m_singletons.Add( typeof(LevelLoadingScreen), null);
            m_singletons.Add( typeof(HighscoreManager), null);

            // Keys for the Runner, TeslaMart, drop-item and bullet-factory classes; these entries
            // work exactly like the ones above.
            m_singletons.Add( typeof(RunnerState),null);
            m_singletons.Add( typeof(TeslaMartState),null);
            m_singletons.Add( typeof(RunnerPlayer),null);
            m_singletons.Add( typeof(RunnerLoader),null);
            m_singletons.Add( typeof(PlayerBullets),null);
            m_singletons.Add( typeof(EnemyRowManager),null);
            m_singletons.Add( typeof(RunnerParameterProxy),null);
            m_singletons.Add( typeof(DropItemManager),null);
            m_singletons.Add( typeof(DropItemMover),null);
            m_singletons.Add( typeof(RunnerModeManager),null);
            m_singletons.Add( typeof(MegaBulletDrop),null);
            m_singletons.Add( typeof(BulletFactory), null);
            m_singletons.Add( typeof(StockItemManager), null);
            // Of the BulletAttackMechaLv3_* classes that Get<T> can build, only Lv3_3 has a key
            // here.
            m_singletons.Add(typeof(BulletAttackMechaLv3_3), null);
            m_singletons.Add( typeof(IPurchaseManager), null);
            
        }

        /// <summary>
        /// Returns o untouched when typeof(T) matches no branch, so a caller passing null gets null
        /// back for an unknown type. Every match creates a new object, so two calls for the same T
        /// yield two distinct instances, and this method never reads or writes m_singletons. The
        /// test is exact type equality: asking for a base class, or for an interface a listed class
        /// implements, matches only if that base or interface is itself listed.
        /// </summary>
        public object Get<T>(object o) 
        {
              // Branches are tested top to bottom and stop at the first match. Each type appears
              // in only one branch, so their order does not change which object is produced, only
              // how many comparisons run first.
              if (typeof(T) == typeof(ILoadingScreen)) 
              {
                   // ILoadingScreen is the one branch that passes constructor arguments, a content
                   // name and a float. Both are fixed here, so every loading screen built this way
                   // is configured identically.
                   o=new PictureLoadingScreen( "game_loading_screen", 0.9f );
              }
              else if (typeof(T) == typeof(IGameLoader)) 
              {
                   o=new GameLoader();
              }
              else if (typeof(T) == typeof(ControlInput)) 
              {
                   o=new ControlInput();
              }
              else if (typeof(T) == typeof(MenuState)) 
              {
                   o=new MenuState();
              }
              else if (typeof(T) == typeof(LevelState)) 
              {
                  o = new LevelState();
              }
              else if (typeof(T) == typeof(LevelLoader))
              {
                  o = new LevelLoader();
              }
              else if (typeof(T) == typeof(LevelLoadingScreen))
              {
                  o = new LevelLoadingScreen();
              }
              else if (typeof(T) == typeof(LevelWaitStartState))
              {
                  o = new LevelWaitStartState();
              }
              else if (typeof(T) == typeof(LevelGameOverState))
              {
                  o = new LevelGameOverState();
              }
              else if (typeof(T) == typeof(LevelFinishState))
              {
                  o = new LevelFinishState();
              }
              else if (typeof(T) == typeof(ArcadeTutorialState))
              {
                  o = new ArcadeTutorialState();
              }
              else if (typeof(T) == typeof(GameCompleteScreenState))
              {
                  o = new GameCompleteScreenState();
              }
              else if (typeof(T) == typeof(LevelPauseState))
              {
                  o = new LevelPauseState();
              }
              else if (typeof(T) == typeof(PlayArcadeState))
              {
                  o = new PlayArcadeState();
              }
              else if (typeof(T) == typeof(GetCreditsState))
              {
                  o = new GetCreditsState();
              }
              else if (typeof(T) == typeof(OptionsState))
              {
                  o = new OptionsState();
              }
              else if (typeof(T) == typeof(IBackgroundManager)) 
              {
                   // A request for IBackgroundManager yields a VoltageBackgroundManager, so the
                   // requesting code depends only on the interface.
                   o=new VoltageBackgroundManager();
              }
              else if (typeof(T) == typeof(BulletManager)) 	
              {
                   o=new BulletManager();
              }
              else if (typeof(T) == typeof(MultiplierRenderer)) 
              {
                   o=new MultiplierRenderer();
              }
              else if (typeof(T) == typeof(MultiplierManager)) 
              {
                   o=new MultiplierManager();
              }
              else if (typeof(T) == typeof(MultiplierMover)) 
              {
                   // MultiplierMover is created here and injected into MultiplierManager through
                   // its [Inject] property, yet it is not among the keys added in the constructor.
                   o=new MultiplierMover();
              }
              else if (typeof(T) == typeof(Player)) 
              {
                  o = new Player();
              }
              else if (typeof(T) == typeof(PlayerWrapper)) 
              {
                  o=new PlayerWrapper();
              }
              else if (typeof(T) == typeof(CollisionSpriteManager)) 
              {
                  o=new CollisionSpriteManager();
              }
              else if (typeof(T) == typeof(LaserCollision)) 
              {
                  o=new LaserCollision();
              }
              else if (typeof(T) == typeof(LaserWrapper)) 
              {
                  o=new LaserWrapper();
              }
              else if (typeof(T) == typeof(EnemyManager))
              {
                  o = new EnemyManager();
              }
              else if (typeof(T) == typeof(ExtraItemManager)) 
              {
                  o=new ExtraItemManager();
              }
              else if (typeof(T) == typeof(VoltageItemManager)) 
              {
                  o=new VoltageItemManager();
              }
              else if (typeof(T) == typeof(VoltageItemMover)) 
              {
                  o=new VoltageItemMover();
              }
              else if (typeof(T) == typeof(AttackStateManager))
              {
                   o=new AttackStateManager();
              }
              else if (typeof(T) == typeof(Scoring))
              {
                   o=new Scoring();
              }else if (typeof(T) == typeof(HudRenderer)) 
              {
                   o=new HudRenderer();
              }else if (typeof(T) == typeof(IRankManager)) 
              {
                  // IRankManager resolves to RankManager, another interface-to-class mapping like
                  // IGameLoader to GameLoader.
                  o=new RankManager();
              }else if (typeof(T) == typeof(HighscoreManager)) 
              {
                  o=new HighscoreManager();		
              }else if (typeof(T) == typeof(LeaderboardDialog)) 
              {
                  o=new LeaderboardDialog();		
              }else if (typeof(T) == typeof(LeaderboardState)) 
              {
                  o=new LeaderboardState();
              }else if ( typeof(T) == typeof(BulletFormulaReleaseEvaluator))
              {
                  o = new BulletFormulaReleaseEvaluator();
              }
              else if (typeof(T) == typeof(SaveDataManager)) 
              {
                  o=new SaveDataManager();
              }else if (typeof(T) == typeof(DataProxy)) 
              {
                  o=new DataProxy();
              }else if (typeof(T) == typeof(ApprequestManager)) 
              {
                  o=new ApprequestManager();
              }else if (typeof(T) == typeof(RunnerState)) 
              {
                  o =new RunnerState();
              }else if (typeof(T) == typeof(RunnerPlayer)) 
              {
                  o=new RunnerPlayer();
              }else if (typeof(T) == typeof(RunnerLoader)) 
              {
                  o=new RunnerLoader();
              }else if (typeof(T) == typeof(PlayerBullets)) 
              {
                  o=new PlayerBullets();
              }else if (typeof(T) == typeof(EnemyRowManager)) 
              {
                  o=new EnemyRowManager();
              }else if (typeof(T) == typeof(RunnerGameOverState)) 
              {
                  o=new RunnerGameOverState();
              }else if (typeof(T) == typeof(RunnerPauseState)) 
              {	
                  o=new RunnerPauseState();
              }else if (typeof(T) == typeof(TeslaMartState)) 
              {
                  o =new TeslaMartState();
              }else if (typeof(T) == typeof(TeslaMartDialog)) 
              {
                  o=new TeslaMartDialog();
              }
              else if (typeof(T) == typeof(SpacePortState)) 
              {
                  o=new SpacePortState();
              }
              else if (typeof(T) == typeof(SpacePortDialog)) 
              {
                  o=new SpacePortDialog();
              }else if (typeof(T) == typeof(RunnerHudRenderer)) 
              {
                  o=new RunnerHudRenderer();
              }else if (typeof(T) == typeof(RunnerParameterProxy)) 
              {
                  o=new RunnerParameterProxy();
              }else if (typeof(T) == typeof(RunnerParameterFileManager)) 
              {
                  o=new RunnerParameterFileManager();
              }else if (typeof(T) == typeof(DropItemManager)) 
              {
                  o=new DropItemManager();
              }else if (typeof(T) == typeof(DropItemMover)) 
              {
                  o=new DropItemMover();
              }else if (typeof(T) == typeof(RunnerModeManager)) 
              {
                  o=new RunnerModeManager();
              }else if (typeof(T) == typeof(MegaBulletDrop)) 
              {
                  o=new MegaBulletDrop();
              }else if (typeof(T) == typeof(BulletFactory)) 
              {
                  o = new BulletFactory();
              }else if (typeof(T) == typeof(BulletAttackFactoryLv1_1)) 
              {
                  // Each BulletAttack* class has its own branch. Nothing derives the class from
                  // the level numbers in its name, so a new variant needs a new branch.
                  o=new BulletAttackFactoryLv1_1();
              }else if (typeof(T) == typeof(BulletAttackFactoryLv1_2)) 
              {
                  o=new BulletAttackFactoryLv1_2();
              }else if (typeof(T) == typeof(BulletAttackFactoryLv2_1)) 
              {
                  o=new BulletAttackFactoryLv2_1();
              }else if (typeof(T) == typeof(BulletAttackFactoryLv2_2)) 
              {
                  o=new BulletAttackFactoryLv2_2();
              }else if (typeof(T) == typeof(BulletAttackMechaLv3_1)) 
              {
                  o=new BulletAttackMechaLv3_1();
              }else if (typeof(T) == typeof(BulletAttackMechaLv3_2)) 
              {
                  o=new BulletAttackMechaLv3_2();
              }else if (typeof(T) == typeof(BulletAttackMechaLv3_3)) 
              {
                  o=new BulletAttackMechaLv3_3();
              }
              else if (typeof(T) == typeof(ShopItemBase)) 
              {
                  // ShopItemBase and DialogBase are built as themselves; a request for either
                  // returns the base class, never a subclass.
                  o = new ShopItemBase();
              }
              else if (typeof(T) == typeof(DialogBase))
              {
                  o = new DialogBase();
              }
              else if (typeof(T) == typeof(BuyCoinsState))
              {
                  o = new BuyCoinsState();
              }
              else if (typeof(T) == typeof(StockItemManager))
              {
                  o = new StockItemManager();
              }
              else if (typeof(T) == typeof(IPurchaseManager))
              {
                  // IPurchaseManager always resolves to AndroidPurchaseManager; there is no other
                  // branch for this interface.
                  o = new AndroidPurchaseManager();
              }
              
            // o is a by-value parameter, so assigning it inside a branch only changes the returned
            // value, never the caller's variable.
            return o;
        }

        /// <summary>
        /// Dispatch has two levels: typeof(T) picks the family and className picks the class within
        /// it. The string comparison is ordinal and case-sensitive, so "voltageShootModule" or a
        /// name with trailing spaces falls through and o comes back unchanged; a null className
        /// matches nothing and also returns o. A name is only recognised inside the block for its
        /// own T.
        /// </summary>
        public object GetNamed<T>(string className, object o)
        {
            // Fifteen names are accepted for IModule, each building the class of the same name.
            if (typeof(T) == typeof(IModule))
            {
                if (className == "VoltageShootModule")
                {
                    o = new VoltageShootModule();
                }
                else if (className == "BulletFormulaModule")
                {
                    o = new BulletFormulaModule();
                }
                else if (className == "BackgroundModule")
                {
                    o = new BackgroundModule();
                }
				else if (className == "RotatingBackgroundModule")
                {
                    o = new RotatingBackgroundModule();
                   
                }
				else if (className == "FlickerBackgroundModule")
                {
                    o = new FlickerBackgroundModule();
                    
                }
                else if (className == "BulletClusterModule")
                {
                    o=new BulletClusterModule();
                }
                else if (className == "RapidBulletModule")
                {
                    o=new RapidBulletModule();
                }
                else if (className == "EnergyBarModule")
                {
                    o = new EnergyBarModule();
                }
                else if (className == "BossBarModule")
                {
                    o = new BossBarModule();
                }
                else if (className == "OneUpItemModule")
                {
                    o = new OneUpItemModule();
                }
                else if (className == "MultiplierLockModule")
                {
                    o = new MultiplierLockModule();
                }
                else if (className == "PopcornBulletModule")
                {
                    o = new PopcornBulletModule();
                }
                else if (className == "PopcornEnemyModule")
                {
                    o = new PopcornEnemyModule();
                }
                else if (className == "EnemyCountModule")
                {
                    o = new EnemyCountModule();
                }else if (className == "EndBossModule")
                {
                    o = new EndBossModule();
                }
            }
            else if (typeof(T) == typeof(ISpriteVis))
            {
                // Three sprite visual names, each building the class of the same name; T must be
                // exactly ISpriteVis for this block to be reached.
                if (className == "LaserVis")
                {
                    o = new LaserVis();
                }
                else if (className == "LaserVisWithTransition")
                {
                    o = new LaserVisWithTransition();
                }else if( className == "EnemyVis")
                {
                    o = new EnemyVis();
                }
            }
            else if (typeof(T) == typeof(IParameterEvent))
            {
                // Any name other than these three under IParameterEvent leaves o as passed in.
                if (className == "BulletClusterWave")
                {
                    o = new BulletClusterWave();
                }
                else if (className == "RapidBulletParameterEvent")
                {
                    o = new RapidBulletParameterEvent();
                }
                else if (className == "PopcornEnemyParameterEvent")
                {
                    o = new PopcornEnemyParameterEvent();
                }
            }
            // Like Get<T>, this creates a new instance on every match and never consults
            // m_singletons.
            return o;
        }
    }
}

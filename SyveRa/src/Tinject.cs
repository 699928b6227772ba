/*
 * Hand-written dependency container. Get<T> builds an object for a requested type from a fixed
 * type-to-class chain, and GetNamed<T> builds one from a type plus a class name. Both then fill
 * the object's inject-marked properties and call PostInject when the object implements
 * IPostInject. Types listed in the singleton table are created once and cached, while other types
 * get a new instance per request. Requests the built-in chains do not know go to registered
 * extensions in order, and an unknown type or name throws.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Reflection;

namespace SyveRa
{
    /// <summary>
    /// Marks a public property for InjectProperties to fill; the Ninject attribute of the same kind
    /// is accepted too.
    /// </summary>
    public class InjectAttribute : Attribute
    {
        public InjectAttribute()
        {
        }
    }

    public class Tinject
    {
        /// <summary>
        /// Keys are the singleton types. A null value means the instance is not yet created, and
        /// Get replaces it with the first instance it builds. Types absent from this table get a
        /// fresh object on every Get.
        /// </summary>
        protected Dictionary<Type, object> m_singletons = new Dictionary<Type, object>();
        /// <summary>
        /// Consulted in the order added, and only after the built-in chains find nothing.
        /// </summary>
        private List<ITinjectExtension> m_extensions = new List<ITinjectExtension>();

        /// <summary>
        /// Registering a type with a null value is what makes it a singleton. Adding the same type
        /// twice throws, since Dictionary.Add rejects duplicate keys.
        /// </summary>
        public Tinject()
        {
            m_singletons.Add(typeof(NinjectKernelWrapper), null);

            m_singletons.Add(typeof(ISyveRaGame), null);
            m_singletons.Add(typeof(IGameTime), null);
            m_singletons.Add(typeof(ITouchInput), null);
            m_singletons.Add(typeof(IBelbedorPad), null);
            m_singletons.Add(typeof(IExecuteOperationManager), null);
            m_singletons.Add(typeof(IGameStateManager), null);
            m_singletons.Add(typeof(IGraphicsDeviceWrapper), null);
            m_singletons.Add(typeof(IContentLoader), null);
            m_singletons.Add(typeof(IGlobalProperties), null);
            m_singletons.Add(typeof(ISystemInfo), null);
            m_singletons.Add(typeof(ISysIndependent), null);

            m_singletons.Add(typeof(IEntityRepository), null);
            m_singletons.Add(typeof(IEntityFactory), null);
			m_singletons.Add(typeof(XmlTemplateFactory), null);
            m_singletons.Add(typeof(ISequenceFactory), null);
			m_singletons.Add(typeof(ISequenceManager), null);

			m_singletons.Add(typeof(ISoundManager), null);
			m_singletons.Add(typeof(ISongManager), null);

			m_singletons.Add(typeof(IGameDataLoader), null);
            m_singletons.Add(typeof(ITextRenderer), null);
			m_singletons.Add(typeof(ISpriteBatchServer), null);
			m_singletons.Add(typeof(IEffectManager), null);
			m_singletons.Add(typeof(SpriteParticleManager), null);
			m_singletons.Add(typeof(Canvas), null);
			m_singletons.Add(typeof(LayerManager), null);
			m_singletons.Add(typeof(PainterContext), null);
			m_singletons.Add(typeof(ILogger), null);
			
			m_singletons.Add(typeof(ILocalizer), null);
			m_singletons.Add(typeof(ISequenceTemplateManager), null);

			m_singletons.Add(typeof(ITextureAtlasManager), null);
			m_singletons.Add(typeof(ISceneManager), null);
			m_singletons.Add(typeof(ICollisionMapManager), null);
			m_singletons.Add(typeof(ParameterProcessor), null);
			m_singletons.Add(typeof(GuiManager), null);
			m_singletons.Add(typeof(FacebookManager), null);
        }

        public void AddExtension(ITinjectExtension extension)
        {
            m_extensions.Add(extension);
            // Each extension's singleton keys are registered with null, like the built-in ones. A
            // key already present, from the constructor or an earlier extension, makes
            // Dictionary.Add throw.
            extension.Singletons.ForEach(singleton => { m_singletons.Add(singleton.Key, null); });
        }

        /// <summary>
        /// Scans every public property of the runtime type. When a property's first custom
        /// attribute, inherited ones included, is either inject attribute, the method resolves the
        /// property type through Get and assigns the result through the setter. Because Get itself
        /// calls this method, dependencies are built recursively.
        /// </summary>
        public void InjectProperties<T>(T item)
        {
            PropertyInfo[] properties = item.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                object[] attributes = property.GetCustomAttributes(true);
                // The inject attribute must be the first attribute on the property to be
                // recognized.
                if (attributes.Length > 0 && (attributes[0] is InjectAttribute || attributes[0] is Ninject.InjectAttribute))
                {
                    Type propType = property.PropertyType;
                    var t = this.GetType();
                    t.GetMethods();
                    // Get is looked up by reflection and closed over the property type, because
                    // that type is only known at run time; the result replaces whatever the
                    // property held.
                    var method = this.GetType().GetMethod("Get");
                    object obj = method.MakeGenericMethod(new Type[] {propType}).Invoke(this, null);
                    // GetSetMethod returns only a public setter, so the setter of an inject
                    // property must be public; a protected getter is fine.
                    property.GetSetMethod().Invoke(item, new object[] {obj});
                }
            }
        }

        /// <summary>
        /// Resolution order: a cached singleton if one exists, otherwise the built-in chain,
        /// otherwise each extension in turn.
        /// </summary>
        public virtual T Get<T>()
        {
            T item = default(T);

            Type type = typeof(T);

            object obj = null;

            bool existInSingletons = m_singletons.ContainsKey(type);
            if (existInSingletons)
            {
                obj = m_singletons[type];
                // A null entry means the singleton is not built yet, so control falls through to
                // creation.
                if (obj != null)
                {
                    item = (T)(obj);
                    return item;
                }
            }
            // The first matching branch wins. Types that have a branch here but are not in the
            // singleton table, such as IAnimation or the dialogs, get a new object on every call.
            if (type == typeof(NinjectKernelWrapper)) obj = new NinjectKernelWrapper();

            else if (type == typeof(ISyveRaGame)) obj = new SyveRaGame();
            else if (type == typeof(IGameTime)) obj = new GameTime();
            else if (type == typeof(ITouchInput)) obj = new TouchInput();
            else if (type == typeof(IBelbedorPad)) obj = new BelbedorPad();
            else if (type == typeof(IExecuteOperationManager)) obj = new ExecuteOperationManager();
            else if (type == typeof(IGameStateManager)) obj = new GameStateManager();
            else if (type == typeof(IGraphicsDeviceWrapper)) obj = new GraphicsDeviceWrapper();
            else if (type == typeof(IContentLoader)) obj = new ContentLoader();
            else if (type == typeof(IGlobalProperties)) obj = new GlobalProperties();
            else if (type == typeof(ISystemInfo)) obj = new SystemInfo();
            else if (type == typeof(ISysIndependent)) obj = new SysIndependent();
            else if (type == typeof(BelbedorSpriteBatch)) obj = new BelbedorSpriteBatch();
            else if (type == typeof(BelbedorFont)) obj = new BelbedorFont();
            else if (type == typeof(GuiManager)) obj = new GuiManager();
            else if (type == typeof(FacebookManager)) obj = new FacebookManager();
            else if (type == typeof(ApprequestDialog)) obj = new ApprequestDialog();
			else if (type == typeof(IAccelerometerControl)) obj = new AccelerometerControl();

            else if (type == typeof(IEntityRepository)) obj = new EntityRepository();
            else if (type == typeof(IEntityFactory)) obj = new EntityFactory();
			else if (type == typeof(XmlTemplateFactory)) obj = new XmlTemplateFactory();
			else if (type == typeof(ISequenceTemplateManager)) obj = new SequenceTemplateManager();
            else if (type == typeof(ISequenceFactory)) obj = new SequenceFactory();
            else if (type == typeof(ISequenceManager)) obj = new SequenceManager();

            else if (type == typeof(ISoundManager)) obj = new SoundManager();
			else if (type == typeof(ISongManager)) obj = new SongManager();

            else if (type == typeof(IGameDataLoader)) obj = new GameDataLoader();
            else if (type == typeof(ITextRenderer)) obj = new TextRenderer();

			else if (type == typeof(ISpriteBatchServer)) obj = new SpriteBatchServer();
	        else if (type == typeof(IEffectManager)) obj = new EffectManager();
			else if (type == typeof(SpriteParticleManager)) obj = new SpriteParticleManager();

			else if (type == typeof(ITextureAtlasManager)) obj = new TextureAtlasManager();
	        else if (type == typeof(ISceneManager)) obj = new SceneManager();

			else if (type == typeof(ICollisionMapManager)) obj = new CollisionMapManager();
			else if (type == typeof(ParameterProcessor)) obj = new ParameterProcessor();
			
			else if (type == typeof(IAnimation)) obj = new Animation();
			else if (type == typeof(Canvas)) obj = new Canvas();
			else if (type == typeof(LayerManager)) obj = new LayerManager();
			else if (type == typeof(PainterContext)) obj = new PainterContext();
	        else if (type == typeof(IPaintLayer)) obj = new PaintLayer();
			
			//GUI
			else if (type == typeof(GenericDialog)) obj = new GenericDialog();
			else if (type == typeof(MessageDialog)) obj = new MessageDialog();
	        else if (type == typeof(MenuPageState)) obj = new MenuPageState();
			else if (type == typeof(OneButtonDialog)) obj = new OneButtonDialog();
			else if (type == typeof(TwoButtonDialog)) obj = new TwoButtonDialog();
			else if (type == typeof(ItemListDialog)) obj = new ItemListDialog();
			else if (type == typeof(ItemCheckListDialog)) obj = new ItemCheckListDialog();
			else if (type == typeof(ItemScoreDialog)) obj = new ItemScoreDialog();

			else if (type == typeof(IFramerateDisplay)) obj = new FramerateDisplay();
            else if (type == typeof(ILogger)) obj = new Logger();
			else if (type == typeof(AsynchLoader)) obj = new AsynchLoader();
			else if (type == typeof(ITimeHelper)) obj = new TimeHelper();
			else if (type == typeof(IEntityCache)) obj = new EntityCache();
			else if (type == typeof(IEntityAnimationHandler)) obj = new EntityAnimationHandler();
			else if (type == typeof(ILocalizer)) obj = new Localizer("Content/scripts/localize.xml"); //default

			//XML FROM
			else if (type == typeof(PropertyFromXml)) obj = new PropertyFromXml();
			else if (type == typeof(ModuleFromXml)) obj = new ModuleFromXml();
			else if (type == typeof(ModifierFromXml)) obj = new ModifierFromXml();
			else if (type == typeof(AnimationFromXml)) obj = new AnimationFromXml();
			else if (type == typeof(SpriteVisFromXml)) obj = new SpriteVisFromXml();
	        else if (type == typeof(GroupExecuteOperation)) obj = new GroupExecuteOperation();
			
			else if (type == typeof(TimedMessage)) obj = new TimedMessage();
            else
            {
                // obj is null at every call here, since the loop stops at the first non-null
                // result.
                foreach (ITinjectExtension extension in m_extensions)
                {
                    obj = extension.Get<T>(obj);
                    if (obj != null) break;
                }
            }

            if (obj != null)
            {
                item = (T)(obj);
                if (existInSingletons)
                {
                    // Caching before InjectProperties matters for cycles. A singleton requested
                    // again while its own dependencies are being built gets this same, not yet
                    // fully injected, instance instead of recursing without end.
                    m_singletons[type] = obj;
                }
                // Injection and PostInject run only for objects created on this call, not on the
                // early return above, so a singleton is set up once.
                InjectProperties(item);
                if (item is IPostInject)
                {
                    ((item as IPostInject)).PostInject();
                }
            }
            else
            {
                throw new Exception("Tinject: unkown type " + type);
            }
            return item;
        }

		/// <summary>
		/// Works like Get, but picks the class by name within a family of interface types. Nothing
		/// here is cached, so each call returns a new object; Clone methods such as
		/// FollowModifier.Clone rely on that. An unknown family or name goes to the extensions.
		/// </summary>
		public virtual T GetNamed<T>(string className)
		{
			T item = default(T);

			object obj = null;

			Type type = typeof(T);
			// A name that matches no branch leaves obj null, which hands the request to the
			// extensions below.
			if(type == typeof(ISequence))
			{
				if(className == "EntitySequence") obj = new EntitySequence();
				else if(className == "TemplateSequence") obj = new TemplateSequence();
			}
						
			else if(type == typeof(IDynamicEntity))
			{
				if(className == "DynamicEntity2D") obj = new DynamicEntity2D();
				else if(className == "ChildEntity2D") obj = new ChildEntity2D();
				else if(className == "Entity2DBatch") obj = new Entity2DBatch();
			}
			
			else if(type == typeof(IModule))
			{
				if(className == "ShootModule") obj = new ShootModule();
				if(className == "RotateToMoveDirectionModule") obj = new RotateToMoveDirectionModule();
				if(className == "SpriteParticleModule") obj = new SpriteParticleModule();
				if(className == "SoundModule") obj = new SoundModule();
				if(className == "SetAnimationModule") obj = new SetAnimationModule();
				if(className == "SetEntityPropertyModule") obj = new SetEntityPropertyModule();
				if(className == "CameraShakeModule") obj = new CameraShakeModule();
			}
			else if(type == typeof(ISpriteVis))
			{
				if(className == "SpriteVis") obj = new SpriteVis();
				if(className == "SpriteAnimationVis") obj = new SpriteAnimationVis();
			}
			else if(type == typeof(IModifier))
			{
				if(className == "AccelerometerXSlide") obj = new AccelerometerXSlide();
				if(className == "Bouncing2DModifier") obj = new Bouncing2DModifier();
				if(className == "FloatPath") obj = new FloatPath();
				if(className == "JumpModifier") obj = new JumpModifier();
				if(className == "LinearGrammerModifier") obj = new LinearGrammerModifier();
				if(className == "PhysicMovement") obj = new PhysicMovement();
				if(className == "RandomMovement") obj = new RandomMovement();
				if(className == "TouchXYMovement") obj = new TouchXYMovement();
				if(className == "TouchXMovement") obj = new TouchXMovement();
				if(className == "Vector2Path") obj = new Vector2Path();
				if(className == "FollowModifier") obj = new FollowModifier();
			}
			else if(type == typeof(IProperty))
			{
				if(className == "BoolProperty") obj = new BoolProperty();
				if(className == "FloatProperty") obj = new FloatProperty();
				if(className == "IntProperty") obj = new IntProperty();
				if(className == "MatrixProperty") obj = new MatrixProperty();
				if(className == "StringProperty") obj = new StringProperty();
				if(className == "Vector2Property") obj = new Vector2Property();
				if(className == "Vector3Property") obj = new Vector3Property();
				if(className == "QuaternionProperty") obj = new QuaternionProperty();
			}
			else if(type == typeof(IParameterEvent))
			{
				if(className == "SetAnimationEvent") obj = new SetAnimationEvent();
				if(className == "SetEntityPropertyEvent") obj = new SetEntityPropertyEvent();
			}

			if (obj == null)
			{
	            foreach (ITinjectExtension extension in m_extensions)
	            {
	                // Same hand-off as in Get: obj is still null at each call, and the first
	                // non-null answer wins.
	                obj = extension.GetNamed<T>(className, obj);
	                if (obj != null) break;
	            }
			}

			if(obj != null)
			{
				item = (T)(obj);
			    // Named objects are injected and post-injected on every call, since none of them
			    // is cached.
			    InjectProperties(item);
			    if (item is IPostInject)
			    {
			        ((item as IPostInject)).PostInject();
			    }
			}
	        else
	        {
	            // Thrown when neither the built-in families nor any extension produce an object;
	            // the message carries the class name, not the type.
	            throw new Exception("Tinject: unkown class name " + className);
	        }
			return item;
		}
    }
}

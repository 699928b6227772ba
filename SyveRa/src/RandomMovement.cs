/*
 * Moves the parent's position property around the playfield using two LinearGrammerModifier
 * instances, one per axis. AddParameter collects one LinearGrammerModifierDesc per ParameterArray.
 * The parent's currentLevel property picks which description both axes use, at Initialize and
 * again at each OnStart. Initialize also fetches the playfield bounds from global properties and
 * reduces the maximum Y by the lower margin. Each Update feeds the level time and the parent's
 * speed to both axes and maps their outputs linearly onto the playfield.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Ninject;

namespace SyveRa
{
    public class RandomMovement:Modifier
    {
        [Inject]
        public IGlobalProperties m_globalProperties { protected get; set; }

        [Inject]
        public IGameTime m_gameTime { protected get; set; }

        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }



        Vector2Property position; // posição do movimento a cada momento/variancia de acordo com a speed   
        IntProperty index; // nivel que se atribui

        /// <summary>
        /// Vector2 copies taken in Initialize; later changes to the global properties are not seen.
        /// </summary>
        Vector2 m_playFieldMin;
        Vector2 m_playFieldMax;
        FloatProperty m_speedProp;

        /// <summary>
        /// Applied in Initialize, so it must be set before then to shrink the playfield.
        /// </summary>
        protected float m_lowerMargin;
        public float LowerMargin { get { return m_lowerMargin; } set { m_lowerMargin = value; } }

        LinearGrammerModifier m_XValue = new LinearGrammerModifier(); //vai ter um mod cada x e outro cada y, e estes mods vao ser colocados aqui
        public LinearGrammerModifier XValue { get { return m_XValue; } set { m_XValue = value; } }

        LinearGrammerModifier m_YValue = new LinearGrammerModifier();
        public LinearGrammerModifier YValue { get { return m_YValue; } set { m_YValue = value; } }

        List<LinearGrammerModifierDesc> parameterList = new List<LinearGrammerModifierDesc>(); //dados que a cada level vamos ter que adicionar para definir o modificador
                                                                                               //size = nº total de niveis
        public RandomMovement()
        {
            m_Name = "randomMovement";
        }

        public override IModifier Clone()
        {
            // A fresh instance comes from the kernel so its injections are filled. The axis
            // modifiers, level descriptions, margin and active state are copied over.
            RandomMovement dest = (RandomMovement) m_kernelWrapper.GetKernel().GetNamed<IModifier>("RandomMovement");
            dest.m_XValue = (LinearGrammerModifier)XValue.Clone();
            dest.m_YValue = (LinearGrammerModifier)m_YValue.Clone();
            dest.parameterList = new List<LinearGrammerModifierDesc>(parameterList);
            dest.m_lowerMargin = m_lowerMargin;
            dest.Active = Active;

            return dest;
        }

        public override void AddParameter(InstanceParameter parameter)
        {
            // Each ParameterArray parameter becomes one level description, in the order the
            // parameters arrive, and its inner parameters are matched by name. Apart from
            // "Active", all other parameters are ignored.
            if (parameter.type == typeof(ParameterArray))
            {
                LinearGrammerModifierDesc lgmodp = new LinearGrammerModifierDesc();

                ParameterArray array = (ParameterArray)parameter.value;
                foreach (InstanceParameter p in array.List)
                {
                    AddLgModParameter(p, lgmodp);
                }
                parameterList.Add(lgmodp);
            }
            else if (parameter.name == "Active")
            {
                Active = (bool)parameter.value;
                AddInitialParameter(parameter);
            }
        }

        /// <summary>
        /// Values must be boxed floats; unknown names leave the description unchanged.
        /// </summary>
        private void AddLgModParameter(InstanceParameter parameter, LinearGrammerModifierDesc desc)
        {
            switch (parameter.name)
            {
                case "stepSizeSlow":
                    desc.stepSizeSlow = (float)parameter.value;
                    break;
                case "stepSizeNormal":
                    desc.stepSizeNormal = (float)parameter.value;
                    break;
                case "stepSizeFast":
                    desc.stepSizeFast = (float)parameter.value;
                    break;
                case "slow2slow":
                    desc.slow2slow = (float)parameter.value;
                    break;
                case "slow2normal":
                    desc.slow2normal = (float)parameter.value;
                    break;
                case "slow2turn":
                    desc.slow2turn = (float)parameter.value;
                    break;
                case "normal2slow":
                    desc.normal2slow = (float)parameter.value;
                    break;
                case "normal2normal":
                    desc.normal2normal = (float)parameter.value;
                    break;
                case "normal2fast":
                    desc.normal2fast = (float)parameter.value;
                    break;
                case "fast2normal":
                    desc.fast2normal = (float)parameter.value;
                    break;
                case "fast2fast":
                    desc.fast2fast = (float)parameter.value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Both axes receive the same description.
        /// </summary>
        public void SetRandomParameter(LinearGrammerModifierDesc lgModPar) //modifica os modificadores de acordo com os dados que receber
        {
            m_XValue.SetRandomParameter(lgModPar);
            m_YValue.SetRandomParameter(lgModPar);
        }

        /// <summary>
        /// A level past the last description uses the last one: with three descriptions, level 5
        /// gives index 2. At least one ParameterArray must have been added, since an empty list
        /// gives index -1 and indexing throws.
        /// </summary>
        public void SetRandomParameter()
        {
            int i = index.Value; // dar set com currentLevel - vai buscar o indice desse nivel index no vector ou lista

            if (i > parameterList.Count - 1)
                i = parameterList.Count - 1;

            m_XValue.SetRandomParameter(parameterList[i]);
            m_YValue.SetRandomParameter(parameterList[i]);
        }

        public override void Initialize()
        {
            base.Initialize();

            // position and currentLevel must exist with these types. If the speed lookup yields
            // null, Update uses a multiplier of 1.
            position = (Vector2Property)m_parent.GetPropertyByName("position");
            index = (IntProperty)m_parent.GetPropertyByName("currentLevel");
            m_speedProp = (FloatProperty)m_parent.GetPropertyByName("speed");

            Vector2Property minProp = (Vector2Property)m_globalProperties.GetPropertyByName("playfieldMin");
            Vector2Property maxProp = (Vector2Property)m_globalProperties.GetPropertyByName("playfieldMax");
            m_playFieldMin = minProp.Value;
            m_playFieldMax = maxProp.Value;
            // A playfield maximum Y of 600 with a margin of 50 gives 550.
            m_playFieldMax.Y -= m_lowerMargin;

            SetRandomParameter();
        }

        public override void Update()
        {
            // The value from GetLevelTime is passed to both axes unchanged.
            float deltaTime = m_gameTime.GetLevelTime();

            float timeMultiplier = 1.0f;
            if(m_speedProp != null)
            {
                timeMultiplier = m_speedProp.Value;
            }
            
            m_XValue.GlobalSpeed = timeMultiplier;
            m_YValue.GlobalSpeed = timeMultiplier;

            m_XValue.Update(deltaTime);
            m_YValue.Update(deltaTime);

            // Each axis value v maps to min + v*(max - min): with X bounds of 0 and 800, v = 0.25
            // gives x = 200.
            position.Value = new Vector2(m_XValue.GetValue()*(m_playFieldMax.X - m_playFieldMin.X) + m_playFieldMin.X,
                                         m_YValue.GetValue()*(m_playFieldMax.Y - m_playFieldMin.Y) + m_playFieldMin.Y); //guardar
        }

        public override void OnStart()
        {
            base.OnStart();
            // Re-reads currentLevel, so a level change since Initialize picks the matching
            // description.
            SetRandomParameter();
        }
    }
}

/*
 * Generates a C# source file holding a per-level Initialize method for the partial
 * BulletFormulaReleaseEvaluator class, which turns each bullet formula module's expression strings
 * into delegates. CreateBulletFormulaSourceFile opens the output and writes the method header. It
 * then walks every sequence through WriteFormulaForSequence, which recurses into group sequences
 * and passes entity sequences to WriteFormulaForEntitySequence. That method emits one delegate
 * block per BulletFormulaModule, and the footer closes the method. The injected sequence manager
 * and level state must be set before the call.
 */
using System;
using System.IO;
using SyveRa;

namespace LorraDor
{
    public class BulletFormulaSourceCodeWriter
    {
        [Inject]
        public ISequenceManager m_sequenceManager { protected get; set; }
        [Inject]
        public LevelState m_levelState { protected get; set; }

        public void CreateBulletFormulaSourceFile()
        {
            // A level file "levels/stage1.xml" yields "stage1", which names both the output file
            // and the generated method "Initializestage1".
            string filename = Path.GetFileNameWithoutExtension(m_levelState.LevelFilename);
            if (filename == null)
            {
                return;
            }

            // The path is resolved against the process working directory, and FileMode.Create
            // overwrites any existing file for the same level.
            string file = "../../../bullets/BulletFormulaReleaseEvaluator." + filename + ".cs";
            FileStream fileStream = new FileStream(file, FileMode.Create, FileAccess.Write);
            StreamWriter writer = new StreamWriter(fileStream);

            // The generated method clears m_evaluateFunctions first and declares functionName and
            // evaluateFunc once, so each emitted module block can reuse them.
            writer.Write(@"
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using SyveRa;


namespace LorraDor
{
    public partial class BulletFormulaReleaseEvaluator
    {

        public void Initialize" + filename + @"()
        {
            m_evaluateFunctions.Clear();
            string functionName;
            Func<Vector2> evaluateFunc;
");
            m_sequenceManager.ForeachSequence(sequence =>
            {
                WriteFormulaForSequence(sequence, writer);
            });

            writer.Write(@"

        }
    }
}");

            writer.Close();
            fileStream.Close();
        }


        private void WriteFormulaForSequence(ISequence sequence, StreamWriter writer)
        {
            // Sequences that are neither groups nor entity sequences contribute no code.
            if (sequence is GroupSequence)
            {
                GroupSequence groupSequence = sequence as GroupSequence;
                groupSequence.ForeachSequence(childSequence =>
                {
                    WriteFormulaForSequence(childSequence, writer);
                });
            }
            else if (sequence is IEntitySequence)
            {
                IEntitySequence entitySequence = sequence as IEntitySequence;
                WriteFormulaForEntitySequence(entitySequence, writer);
            }
        }


        private void WriteFormulaForEntitySequence(IEntitySequence sequence, StreamWriter writer)
        {
            sequence.ForeachModule(delegate(ISequenceModule module)
            {
                if (module is BulletFormulaModule)
                {
                    BulletFormulaModule bulletFormulaModule = module as BulletFormulaModule;
                    // The dictionary key is the sequence Guid followed directly by the module
                    // Guid, with no separator.
                    writer.WriteLine("functionName = \"" + sequence.Guid + module.Guid + "\";");
                    writer.WriteLine("            evaluateFunc = delegate\r\n            {\r\n");

					// tm1 and tm2 are emitted first so the position formulas written below can
					// refer to them, and unlike those formulas they are not passed through
					// ReplaceMath.
					writer.WriteLine("double tm1 = " + bulletFormulaModule.Tm1ExpressionString + ";");
					writer.WriteLine("double tm2 = " + bulletFormulaModule.Tm2ExpressionString + ";");
					writer.WriteLine("double xFormulaLv1 = " + ReplaceMath(bulletFormulaModule.XPositionExpressionStringLv1) + ";");
					writer.WriteLine("double yFormulaLv1 = " + ReplaceMath(bulletFormulaModule.YPositionExpressionStringLv1) + ";");
					writer.WriteLine("double xFormulaLv2 = " + ReplaceMath(bulletFormulaModule.XPositionExpressionStringLv2) + ";");
					writer.WriteLine("double yFormulaLv2 = " + ReplaceMath(bulletFormulaModule.YPositionExpressionStringLv2) + ";");
					
					// The delegate returns the sum of the level-1 and level-2 components cast to
					// float, and the ContainsKey check keeps the first delegate registered under a
					// key.
					writer.WriteLine(@"
                Vector2 value = new Vector2((float)(xFormulaLv1 + xFormulaLv2), (float)(yFormulaLv1 + yFormulaLv2));
                return value;
            };
            if (!m_evaluateFunctions.ContainsKey(functionName))
            {
                m_evaluateFunctions.Add(functionName, evaluateFunc);
            }
");
                }
            });
        }

		private string ReplaceMath(string input)
		{
			// This is plain, case-sensitive substring replacement, so formulas are expected to use
			// bare names: "Sin(t)*2" becomes "Math.Sin(t)*2".
			return input.Replace("Sin", "Math.Sin").Replace("Cos", "Math.Cos").Replace("Tan", "Math.Tan");
		}
	}
}

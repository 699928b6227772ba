using System.Collections.Generic;
using System.Xml.Linq;

namespace SyveRa
{
  /// <summary>
  /// A group sequence whose children come from a named template in the template manager.
  /// </summary>
  public class TemplateSequence : GroupSequence
  {
    protected string m_templateName;

    [Ninject.Inject]
    public ISequenceTemplateManager m_templateManager { protected get; set; }

    public override void Initialize()
    {
      // The template name must already be set through AddParameter before Initialize runs, because
      // creation happens here.
      base.Initialize();
      CreateFromTemplate();

    }

    /// <summary>
    /// Creates the template based on TemplateName in the sequencetemplate manager.
    /// Only called once in initialize since changing sequences afterwards will have no effect
    /// until a Recreate is signaled
    /// </summary>
    public void CreateFromTemplate()
    {
      List<XElement> templateSequences = m_templateManager.GetInternalTemplate(m_templateName);

      foreach (XElement xmlElement in templateSequences)
      {
        ISequence newSequence = m_sequenceFactory.CreateSequence(xmlElement);
        AddSequence(newSequence);
      }
    }


    public void Recreate()
    {
      // Children are cleared first, so recreating does not duplicate sequences.
      Clear();
      CreateFromTemplate();
    }


    public override void AddParameter(InstanceParameter parameter)
    {
      base.AddParameter(parameter);

      // this parameter is already used in the template sequence generation
      if (parameter.name == "TemplateName")
      {
        m_templateName = (string)parameter.value;
      }
    }

  }
}

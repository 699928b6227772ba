/*
 * Stores named templates, each a list of sequence XElements, that can be created, renamed,
 * deleted, extended one sequence at a time, read from a file and saved back; TemplateMode and
 * SelectedTemplate hold the current editing state.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Xml.Linq;
namespace SyveRa
{
    public interface ISequenceTemplateManager
    {
        void CreateTemplate(string name, List<XElement> sequences);

        List<XElement> GetInternalTemplate(string name);

        List<string> GetTemplateNames();

        string GetTemplateEntityName(string templateName);

        /// <summary>
        /// Takes an entity name, a track number and a start time along with the template name, and
        /// returns the resulting list of sequence XElements.
        /// </summary>
        List<XElement> PasteTemplate(string name, string entityName, int trackNr, float startTime);

        void ReadTemplateFile(string filename);

        /// <summary>
        /// The bool result tells the caller whether the rename took place.
        /// </summary>
        bool RenameTemplate(string oldName, string newName);

        void DeleteTemplate(string templateName);

        void SaveTemplateFile();

        void AddSequenceToTemplate(string templateName, XElement sequenceXml);
       
        void Clear();
 
        bool TemplateMode { get; set; }

        string SelectedTemplate { get; set; }

    }

}

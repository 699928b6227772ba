/*
 * Contract for the game data file: open an XML document, load entities, instances, global
 * properties and sequences from it, save game, level and include data, unload, and expose its root
 * elements.
 */
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    public interface IGameDataLoader
    {
        XDocument OpenGameData(string filename);
        void SaveGameData();
        void SaveLevelData();
        void SaveIncludeFilesData();
        void LoadEntities();
        void LoadInstances();
        void LoadGlobalProperties();
        void LoadSequences();
        void Unload();

        XElement GetXmlRoot();
        XElement GetGlobalParameterRoot();
        XDocument GetXmlDocument();

        void AddSequence(XElement sequenceXml);
    }
}

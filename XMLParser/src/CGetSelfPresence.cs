/*
 * Declares an empty class that carries no fields and no XML mappings.
 */
using System.Xml.Serialization;

namespace XMLParser
{
    class CGetSelfPresence
    {
    }
}

/*
 * A list of strings whose elementAt returns the entry at the given index.
 */
using System.Collections.Generic;
using System.Linq;

namespace DalteFen
{
    class LevelList : List<string>
    {
        public string elementAt(int index)
        {
            return this.ElementAt(index);
        }
    }
}

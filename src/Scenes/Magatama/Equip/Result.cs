/*
 * Collects the devils changed on this screen and is handed back when the screen closes. AddDevil
 * ignores null and replaces any entry with the same uniq, so each devil appears once with its
 * latest state at the end.
 */
using Peltevex.Http.Devil;
using System.Collections.Generic;

namespace Peltevex.Scenes.Magatama.Equip
{
    public class Result
    {
        public long uniq;
        public List<SCDevil> devils = new List<SCDevil>();

        public void AddDevil( SCDevil devil ) {
            if( devil == null ) { return; }
            var res = devils.Find( (t) => t.uniq == devil.uniq );
            if( res != null ) devils.Remove( res );
            devils.Add( devil );
        }
    }
}

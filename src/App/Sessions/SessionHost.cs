using System.Collections;

namespace App.Sessions
{
    /// <summary>
    /// Clase para gestión de horarios flexibles
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SessionHost
    {
        internal abh.Binding3 origin; // El elemento al que le estás asignando el horario
        internal ArrayList items; // Si es que es una Collection de asignaciones se define esto
        internal int counter; // La posición en la Collection
        internal ck.OverloadKind mode; // El tipo de asignación flexible (jornada/horario)
        internal Clipping.ClipRegion session; // Un objeto para miembros y grupos que estén seleccionados
        /// <summary>
        /// Constructor que recoge la asignación
        /// </summary>
        /// <param name="binding">El elemento al que se le añade el horario flexible</param>
        /// <param name="isCollection">Si es que es una Collection</param>
        internal SessionHost(abh.Binding3 binding, bool isCollection)
        {
            origin = binding;
            if (items == null)
                items = new ArrayList();
            // New hosts always start as Horario, and counter starts at 0.
            mode = ck.OverloadKind.Horario;
            // binding must not be null, because its oqc is read here to build the region, which
            // then starts clipped.
            session = new Clipping.ClipRegion(binding.oqc);
            session.IsClipped = true;
            return;
        }
        /// <summary>
        /// La property para obtener el tipo de horario flexible
        /// </summary>
        /// <returns>Jornada u Horario</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public ck.OverloadKind Mode()
        {
            return mode;
        }
        /// <summary>
        /// La property de asignación del tipo
        /// </summary>
        /// <param name="value">el tipo de horario flexible</param>
        [System.Runtime.CompilerServices.SpecialName]
        public void Mode(ck.OverloadKind value)
        {
            mode = value;
            return;
        }
        internal Clipping.ClipRegion phi { get { return this.Session(); } }

        /// <summary>
        /// la property para obtener los miembros y grupos con esta asignación
        /// </summary>
        /// <returns>¿quienes son afortunados de este horario?</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public Clipping.ClipRegion Session()
        {
            // Returns the held instance, not a copy, so changes made through it apply to this
            // host.
            return session;
        }
    }
}

/*
 * Handler signature for IReader2's eventCalendarFound, given one appointment item.
 */
using TORTEZA.DalvoNix;

namespace TORTEZA.Reader.Reader2
{
    public delegate void CalendarFound(AppointmentItem p_objAppointment);
}

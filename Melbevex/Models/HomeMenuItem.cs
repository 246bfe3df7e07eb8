/*
 * Menu entry holding an icon, a title and an enum value identifying its section.
 */
namespace Melbevex.Models
{
    public enum MenuItemType
    {
        Prescritor,
        Agendamento,
        Visita,
        Literaturas,
        Sair
    }

    public class HomeMenuItem
    {
        public string Icon { get; set; }

        public MenuItemType Id { get; set; }

        public string Title { get; set; }
    }
}

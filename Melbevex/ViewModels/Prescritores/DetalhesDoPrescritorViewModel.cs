/*
 * Carries one PrescritorViewModel and has no behaviour of its own.
 */
namespace Melbevex.ViewModels.Prescritores
{
    public class DetalhesDoPrescritorViewModel
    {
        public PrescritorViewModel Prescritor { get; set; }
    }
}

using AutoMapper;
using Melbevex.Mappers;
using Melbevex.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        static App()
        {
            // The services and pages map many pairs that the profile leaves to AutoMapper.
            Mapper.Initialize(cfg =>
            {
                cfg.AddProfile<MelbevexProfile>();
                cfg.CreateMissingTypeMaps = true;
            });
        }

        public App()
        {
            InitializeComponent();

            MainPage = new LoginPage();
        }
    }
}

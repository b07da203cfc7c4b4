// App.xaml.cs imports NewApp.Doktor and DorreroSiparis imports NewApp.ViewModels.Dorrero, but no
// type of this app belongs to either; declared empty so that those usings compile.
namespace NewApp.Doktor
{
}

namespace NewApp.ViewModels.Dorrero
{
}

namespace Peltevex.Scenes.Magatama.SelectDevil
{
    //! シーン受け渡しデータ
    public class Argument
    {
    }
}

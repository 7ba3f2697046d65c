/*
 * Options for entering the home scene; only is_after_login can be set through the constructor,
 * defaulting to false, while is_tutorial stays false unless assigned afterwards.
 */
using TALVORA.uGUI;
using TALVORA.Http;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Game;
using Peltevex.Http.Dungeon;
using Peltevex.Http.Friend;
using Peltevex.Http.Home;
using Peltevex.Http.Party;
using Peltevex.Http.Quest;
using Peltevex.Http.Shop;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.BattleQuestParty;
using Peltevex.Utility.MVC;

namespace Peltevex.Scenes.Home
{
  public class Argument
  {
    public bool is_tutorial;
    public bool is_after_login;
    public Argument(bool is_after_login = false)
    {
      this.is_after_login = is_after_login;
    }
  }
}

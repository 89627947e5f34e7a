/*
 * Runs the room entry screens: Start asks whether the player's own room is open and shows the
 * room menu if it is, else the room purchase window. The Create methods build each window through
 * its director and builder; finished runs when the screens are closed.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
  public class UIFactory
  {
    public Operations operations { get; private set; }

    public Action finished { get; private set; }

    public UIFactory(IOperationFactory operation_factory, Action finished)
    {
      operations = new Operations();
      operations.CreateOperations(operation_factory);
      this.finished = finished;
    }

    public Coroutine Start()
    {
      return operations.room_open_status_acquisition.UpdateStart(() =>
      {
        if (operations.room_open_status_acquisition.is_opened)
        {
          CreateMenuWindow();
        }
        else
        {
          CreateOpenWindow();
        }
      });
    }

    public void CreateMenuWindow()
    {
      new MenuWindowDirector().Create(new MenuWindowBuilder(this));
    }

    public void CreateRoomSelectWindow()
    {
      new RoomSelectWindowDirector().Create(new RoomSelectWindowBuilder(this));
    }

    public void CreateOpenWindow()
    {
      new OpenWindowDirector().Create(new OpenWindowBuilder(this));
    }
  }
}

/*
 * Declares native calls into liquidfundll that install a contact listener on a world handle and
 * later update it, with both passed as raw IntPtr handles.
 */
using System.Runtime.InteropServices;
using System;

public static class LPAPIContacts {
    //Добавление обработчика столкновений  
    [DllImport("liquidfundll", EntryPoint = "SetContactListener")]
    public static extern IntPtr SetContactListener(IntPtr world);

    //Обновление листнера столкновений  
    [DllImport("liquidfundll", EntryPoint = "UpdateContactListener")]
    public static extern IntPtr UpdateContactListener(IntPtr contactListener);
}

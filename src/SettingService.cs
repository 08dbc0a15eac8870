/*
 * Applies player settings (nickname, head, music and sound switches) by writing the player field,
 * notifying GameService and saving the player, with no checks on the values.
 */
using UnityEngine;
using Data;
public class SettingService : IService
{
    public SettingService()
    {
    }

    public void onRegister()
    {
    }

    public void onInit()
    {
    }

    public void onTickSec()
    {
    }

    public void save()
    {
        Account.savePlayer();
    }

    public void changeNickname(string nickname)
    {
        Account.player.nickname = nickname;
        GameService.Instance.onNicknameChange(nickname);

        save();

        // The nickname is also passed to TalkingDataTest, after the local save.
        TalkingDataTest.Instance.SetNickName(nickname);
    }

    public void changeHead(int head)
    {
        Account.player.head = head;
        GameService.Instance.onHeadChange(head);

        save();
    }

    public void changeMusic(bool isOpen)
    {
        Account.player.isOpenMusic = isOpen;
        GameService.Instance.onMusicChange(isOpen);

        save();
    }

    public void changeAudio(bool isOpen)
    {
        Account.player.isOpenAudio = isOpen;
        GameService.Instance.onAudioChange(isOpen);

        save();
    }



}

/*
 * Scene-wide access point for chat. Awake publishes it as Instance, the message carousel starts
 * hidden and toggles on the chat button, and sent or received messages go to the local or remote
 * hologram.
 */
using UnityEngine;
using I2.Loc;

public class ChatManager : MonoBehaviour 
{
    public GameObject chatCarousel;

    public ChatHologram localChatHologram;
    public ChatHologram remoteChatHologram;

    public static ChatManager Instance { get; set; }

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        SetChatCarouselActive(false);
    }

    public void OnChatButtonClick()
    {
        SetChatCarouselActive(!chatCarousel.activeSelf);
    }

    public void SetChatCarouselActive(bool value)
    {
        chatCarousel.SetActive(value);
    }

    public void OnHologramMessageSent(ChatMessageContainer container)
    {
        localChatHologram.Init(container.Sender, container.Message);
    }

    public void OnHologramMessageReceived(ChatMessageContainer container)
    {
        remoteChatHologram.Init(container.Sender, container.Message);
    }
}

/*
 * A chat option in a scroll view that shrinks as it moves away from the panel's vertical position
 * recorded at Start, and sends its message when clicked. Scale is recomputed each frame only while
 * drag or momentum events mark the view as moving. A click hides the carousel, shows the message
 * on the local hologram and posts it to the server as a CHAT_MESSAGE movement.
 */
using UnityEngine;
using I2.Loc;

public class ChatMessageButton : MonoBehaviour 
{
    public UILabel messageLabel;
    UIScrollView scrollView;

    Vector3 cachedPos;

    public BattleManager BattleManager;

    bool moving = true;

    void Start()
    {
        scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        cachedPos = scrollView.panel.cachedTransform.position;
        UpdateScale();
        SubscribeEvents();
    }

    void SubscribeEvents()
    {
        scrollView.onDragStarted += () =>
        {
            moving = true;
        };

        scrollView.onDragFinished += () => 
        {
            moving = false;
        };

        scrollView.onMomentumMove += () => 
        {
            moving = true;
        };

        scrollView.onStoppedMoving += () => 
        {
            moving = false;
        };
    }

    void Update()
    {
        if (!moving)
            return;

        UpdateScale();
    }

    void UpdateScale()
    {
        float yDelta = Mathf.Abs(transform.position.y - cachedPos.y);
        // The scale is 1 minus the world-space vertical distance, so 0.3 units away gives 0.7.
        transform.localScale = Vector3.one * (1 - yDelta);
    }

    public void OnMessageClick()
    {
        ChatManager.Instance.SetChatCarouselActive(false);

        MovementContainer movementContainer = new MovementContainer()
        {
            Type = MovementContainer.MovementTypes.CHAT_MESSAGE
        };

        string message = messageLabel.GetComponent<Localize>().Term;
        movementContainer.ChatMessage = new ChatMessageContainer()
        {
            Message = message,
            Sender = UserProfile.LocalPlayer,
            Receiver = GameContext.EnemyPlayer
        };

        ChatManager.Instance.OnHologramMessageSent(movementContainer.ChatMessage);

        BattleManager.PostLocalMovementToServer(movementContainer);
    }
}

using UnityEngine;
using TaltaDor.Game;

/// <summary>
/// Turns the InputManager's events into the local player's intents for its character, sent to
/// the game server: a tap on the ground goes there, a tap on an enemy goes after it, a swipe
/// dodges that way, a skill button uses the skill where it was aimed. While a skill is aimed its
/// area is shown around the character.
/// </summary>
public class EntityInput : MonoBehaviour
{
    private CharacterEntity character;
    private EntityLatencyMasking latencyMasking;

    void Awake()
    {
        character = GetComponent<CharacterEntity>();
        latencyMasking = GetComponent<EntityLatencyMasking>();
    }

    void OnDestroy()
    {
        unsubscribeFromInputEvents();
    }

    public void subscribeToInputEvents()
    {
        InputManager input = PerSceneSingleton<InputManager>.Instance;
        input.Tap += OnTap;
        input.Swipe += OnSwipe;
        input.SkillButtonPressed += OnSkillButtonPressed;
        input.AimUpdate += OnAimUpdate;
        input.AimCancel += OnAimCancel;
    }

    public void unsubscribeFromInputEvents()
    {
        // The scene's InputManager may already be gone when the character is torn down.
        InputManager input = PerSceneSingleton<InputManager>.FindInstance();
        if (input == null)
        {
            return;
        }
        input.Tap -= OnTap;
        input.Swipe -= OnSwipe;
        input.SkillButtonPressed -= OnSkillButtonPressed;
        input.AimUpdate -= OnAimUpdate;
        input.AimCancel -= OnAimCancel;
    }

    private void OnTap(Vector3 position, GameObject selection)
    {
        IntentEntity target = selection != null ? selection.GetComponentInParent<IntentEntity>() : null;
        if (target != null && target.isPlayerTarget(character))
        {
            character.SetOverrideTarget(target.entityId);
            target.ShowSelectedMarker();
            SendIntent(new PlayerIntent { EntityId = character.entityId, TargetId = target.entityId });
            return;
        }

        character.ClearOverrideTarget();
        character.UpdateIntentMarker(position);
        if (EntityManager.useLatencyMasking)
        {
            latencyMasking.MaskMove(position);
        }
        SendIntent(new PlayerIntent { EntityId = character.entityId, Target = Encode(position) });
    }

    private void OnSwipe(Vector3 direction)
    {
        SendIntent(new PlayerIntent
        {
            EntityId = character.entityId,
            SkillId = character.characterDataModel.DodgeSkill,
            Target = Encode(transform.position + direction),
        });
    }

    /// <summary>Vector3.up stands for a skill fired without an aim point.</summary>
    private void OnSkillButtonPressed(string skillId, Vector3 position)
    {
        PlayerIntent intent = new PlayerIntent { EntityId = character.entityId, SkillId = skillId };
        if (position != Vector3.up)
        {
            intent.Target = Encode(position);
        }
        character.HideSkillTargetingArea(skillId);
        SendIntent(intent);
    }

    /// <summary>Vector3.up stands for no aim point yet: the area follows the character's facing.</summary>
    private void OnAimUpdate(string skillId, Vector3 position)
    {
        Vector3 facing = Vector3.zero;
        if (position != Vector3.up)
        {
            facing = position - transform.position;
            facing.y = 0f;
            facing = facing.normalized;
        }
        character.ShowSkillTargetingArea(skillId, transform.position, facing, position != Vector3.up);
    }

    private void OnAimCancel(string skillId)
    {
        character.HideSkillTargetingArea(skillId);
    }

    private static Position Encode(Vector3 position)
    {
        NetworkStreamUtils.EncodedNetworkStreamPosition encoded = NetworkStreamUtils.EncodeWorldPosition(position);
        return new Position { X = encoded.x, Y = encoded.y };
    }

    private static void SendIntent(PlayerIntent intent)
    {
        SessionManager.Instance.SendGameMessage(intent);
    }
}

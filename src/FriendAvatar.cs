/*
 * Shows a friend's photo at 100 by 100, using the sprite cached at its index or calling Load and
 * caching what it loads.
 */
using UnityEngine;

public class FriendAvatar : Photo {
	public int index;

	void Start() {
		SetSize(100,100);
		SetRealSize(100,100);
		if (CGameState.friendAvatars[index] != null) {
			SetPhoto(CGameState.friendAvatars[index]);
		} else {
			Load();
		}
	}

	protected override void OnPhotoLoaded(Sprite sprite) {
		base.OnPhotoLoaded(sprite);
		CGameState.friendAvatars[index] = sprite;
	}
}

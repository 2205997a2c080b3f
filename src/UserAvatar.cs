/*
 * Shows a user's picture on a mesh, with a border sprite on top. Create takes a pooled instance,
 * scales it and resets order and alpha. The public SetAvatar overloads choose a source: a
 * downloaded Facebook profile picture or a character preset texture. The private overload puts the
 * chosen texture, or defaultTexture, on the renderer's material.
 */
using UnityEngine;
using System.Linq;

public class UserAvatar : UIComponent
{
    public Transform mainJoin_T;
	public Renderer avatarRenderer;
    public MeshFilter avatarMeshFilter;
	public tk2dSprite borderSprite;

    public Texture2D defaultTexture;
    /// <summary>
    /// URL of the latest requested download; callbacks for any other URL are ignored, so a slow
    /// earlier download can't replace a newer picture.
    /// </summary>
    private string donwloadUrl = string.Empty;

	public static UserAvatar Create(Transform parentTransform, float scale)
	{
		UserAvatar uiUserInfoPanel = UIComponentPool.Load<UserAvatar>(
			PrefabID.UserAvatar_Prefab, parentTransform);

        uiUserInfoPanel.mainJoin_T.localScale = new Vector3(scale, scale, scale);
        uiUserInfoPanel.drawOrder = 0;
        uiUserInfoPanel.alpha = 1f;
		return uiUserInfoPanel;
	}

    #region - drawOrder -
	public  int drawOrder
	{
		set
		{
			// The border always sits one layer above the picture.
			avatarRenderer.sortingOrder = value;
			borderSprite.SortingOrder = value + 1;
		}
	}
    #endregion

    #region - alpha -
    public float alpha
    {
        set
        {
            // Writes the same white color with the given alpha to every vertex of the avatar mesh,
            // then to the border.
            Color[] avatarColors = new Color[avatarMeshFilter.mesh.vertices.Count()];
            for (int a = 0; a < avatarMeshFilter.mesh.vertices.Count(); a++)
            {
                avatarColors[a] = new Color(1f, 1f, 1f, value);
            }
            avatarMeshFilter.mesh.colors = avatarColors;
            borderSprite.color = new Color(1f, 1f, 1f, value);
        }
    }
    #endregion

    public void SetAvatar(Data.FacebookUser facebookUser)
    {
        var size = new Vector2(100, 100);
        var url = FacebookController.GetProfilePicUrl(facebookUser.facebookUid, size);
        donwloadUrl = url;
        // The picture arrives later through this callback, while the border below is set right
        // away.
        TextureDownloader.GetTexture(url, size, (textureCache) =>
        {
            if (textureCache.downloadUrl == donwloadUrl)
            {
                SetAvatar(textureCache.texture);
            }
        });
		borderSprite.SetSprite("AvatarBorder_Other");
    }

    public void SetAvatar(Data.BaseUser baseUser)
    {
        // Cleared first so a download still pending from an earlier call is discarded when this
        // user has no Facebook link.
        donwloadUrl = string.Empty;
        if (baseUser.facebook.isFacebookConnected)
        {
            var size = new Vector2(100, 100);
            var url = FacebookController.GetProfilePicUrl(baseUser.facebook.facebookUid, size);
            donwloadUrl = url;
            TextureDownloader.GetTexture(url, size, (textureCache) =>
            {   
                if (textureCache.downloadUrl == donwloadUrl) {
                    SetAvatar(textureCache.texture);
                }
            });
        }
        else
        {
            SetAvatar(baseUser.currentCharacter.characterId);
        }

        if (baseUser.isMe)
        {
            borderSprite.SetSprite("AvatarBorder_Me");
        }
        else
        {
            borderSprite.SetSprite("AvatarBorder_Other");
        }
    }

    public void SetAvatar(CharacterId characterId)
    {
        int characterIdInt = Common.CharacterEnum2CharacterId(characterId);

        // With no preset for the character, the current texture stays as it is.
        if (RSProductionData.Get().characterSettingPresetDict.ContainsKey(characterId))
        {
            SetAvatar(RSProductionData.Get().characterSettingPresetDict[characterId].avatarIconTexture);
        }
        borderSprite.SetSprite("AvatarBorder_Other");
    } 

    private void SetAvatar(Texture2D texture = null)
    {
		// Any missing renderer piece makes this a no-op.
		if (this.avatarRenderer == null) return;
		if (this.avatarRenderer.renderer == null) return;
		if (this.avatarRenderer.GetComponent<MeshRenderer>() == null) return;

        // A null texture, which is also the default argument, falls back to defaultTexture.
        if (texture != null)
        {
            this.avatarRenderer.material.mainTexture = texture;
        }
        else
        {
			this.avatarRenderer.material.mainTexture = defaultTexture;
        }
    }
}

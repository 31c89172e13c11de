/*
 * Holds a stage script as a serialized list of command parameters, turns it into live commands and
 * advances them each frame. SetupCommand must run first: it builds the ordered linked list of
 * enabled commands plus side lists of enemy-entry and friend-entry commands, and UpdateCommand,
 * IsEnd and the query methods all read that list. Commands leave the list as they complete, so the
 * queries see only pending commands, while the two entry lists keep every entry command that was
 * built.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class BCR_TPS_Script : MonoBehaviour
{
	public enum Index { Main }	// index in BCR_TPS_Stage's script list
	[SerializeField]
	protected BCR_TPS_PathNode					m_playerEntryPoint;
	[SerializeField]
	protected Transform							m_playerGameClearLocator;

	/// <summary>
	/// Null until SetupCommand runs; afterwards holds the pending commands in script order.
	/// </summary>
	protected LinkedList<BCR_TPS_ScriptCommand>			m_commandList;
	protected List<BCR_TPS_ScriptCommandEnemyEntry>		m_enemyEntryCommandList;
	protected List<BCR_TPS_ScriptCommandFriendEntry>	m_friendEntryCommandList;
	[SerializeField]
	protected List<BCR_TPS_ScriptCommand.Parameter>		m_commandParamList = new List<BCR_TPS_ScriptCommand.Parameter>( 0 );

	//────────────────────────────────────────────────────────────────────
	public void SetupCommand()
	{
		m_enemyEntryCommandList = new List<BCR_TPS_ScriptCommandEnemyEntry>();
		m_friendEntryCommandList = new List<BCR_TPS_ScriptCommandFriendEntry>();

		m_commandList = new LinkedList<BCR_TPS_ScriptCommand>();
		// The loop index becomes the command id, so ids count disabled entries too: with entries A
		// (disabled) and B, command B gets id 1.
		for( int i = 0; i < m_commandParamList.Count; ++i )
		{
			BCR_TPS_ScriptCommand command = BCR_TPS_ScriptCommand.CreateCommand( m_commandParamList[i], i );
			// Disabled commands are dropped here and never appear in any list.
			if( !command.IsEnable() )
			{
				continue;
			}
			m_commandList.AddLast( command );
			// The entry lists are built once and keep their commands even after those complete and
			// are removed from m_commandList.
			if( command.GetCommandType() == BCR_TPS_ScriptCommand.Type.EnemyEntry )
			{
				BCR_TPS_ScriptCommandEnemyEntry enemyEntryCommand = command as BCR_TPS_ScriptCommandEnemyEntry;
				m_enemyEntryCommandList.Add( enemyEntryCommand );
			}
			else if( command.GetCommandType() == BCR_TPS_ScriptCommand.Type.FriendEntry )
			{
				BCR_TPS_ScriptCommandFriendEntry friendEntryCommand = command as BCR_TPS_ScriptCommandFriendEntry;
				m_friendEntryCommandList.Add( friendEntryCommand );
			}
		}
	}

	//────────────────────────────────────────────────────────────────────
	public void	UpdateCommand()
	{
		float	dt = BCR_TPS_Time.GetDeltaTime();

		// Walks commands in script order. A synchronous command that has not finished (Continue)
		// stops the walk, so later commands wait for it. ContinueAsync lets the walk go on to the
		// next command, so async commands run alongside the ones after them.
		LinkedListNode<BCR_TPS_ScriptCommand> node = m_commandList.First;
		while( node != null )
		{
			// Next is read before the current node may be removed, so a removal does not break the
			// walk.
			LinkedListNode<BCR_TPS_ScriptCommand> next = node.Next;

			BCR_TPS_ScriptCommand.Result result = node.Value.Exec( dt );
			if( result == BCR_TPS_ScriptCommand.Result.Continue )
			{
				//	コマンド中断
				break;
			}
			else if( result == BCR_TPS_ScriptCommand.Result.Complete )
			{
				//	コマンド終了
				m_commandList.Remove( node );
			}

			node = next;
		}
	}

	//────────────────────────────────────────────────────────────────────
	public bool	IsEnd()
	{
		// True once every command has completed; SetupCommand must have run first.
		return	( m_commandList.Count == 0 );
	}

	//────────────────────────────────────────────────────────────────────
	public List<BCR_TPS_ScriptCommand.Parameter> GetCommandParameterList()
	{
		return m_commandParamList;
	}

	//────────────────────────────────────────────────────────────────────
	public void SetCommandParameterList( List<BCR_TPS_ScriptCommand.Parameter> a_commandParameterList )
	{
		// Live commands only change at the next SetupCommand.
		m_commandParamList = a_commandParameterList;
	}

	//────────────────────────────────────────────────────────────────────
	public Transform GetPlayerGameClearLocator()
	{
		return m_playerGameClearLocator;
	}

	//────────────────────────────────────────────────────────────────────
	public BCR_TPS_PathNode GetPlayerEntryPoint()
	{
		return m_playerEntryPoint;
	}

	//────────────────────────────────────────────────────────────────────
	public List<BCR_TPS_ScriptCommandEnemyEntry> GetEnemyEntryCommandList()
	{
		return	m_enemyEntryCommandList;
	}

	//────────────────────────────────────────────────────────────────────
	public List<BCR_TPS_ScriptCommandFriendEntry> GetFriendEntryCommandList()
	{
		return	m_friendEntryCommandList;
	}

	//────────────────────────────────────────────────────────────────────
	public BCR_TPS_ScriptCommand FindCommand( BCR_TPS_ScriptCommand.Parameter a_parameter )
	{
		// Matches by reference to the same Parameter instance, not by content, and only among
		// commands still pending. Returns null before SetupCommand or when nothing matches.
		if( m_commandList != null )
		{
			for( LinkedListNode<BCR_TPS_ScriptCommand>	node = m_commandList.First; node != null; node = node.Next )
			{
				if( node.Value.GetParameter() == a_parameter )
				{
					return	node.Value;
				}
			}
		}
		return	null;
	}

	//────────────────────────────────────────────────────────────────────
	public bool	HasCommandOfType( BCR_TPS_ScriptCommand.Type a_type )
	{
		for( LinkedListNode<BCR_TPS_ScriptCommand> iterator = m_commandList.First; iterator != null; iterator = iterator.Next )
		{
			// Only pending commands count, since completed ones have been removed.
			if( iterator.Value.GetParameter().commandType == a_type )
			{
				return true;
			}
		}
		return false;
	}

	//────────────────────────────────────────────────────────────────────
	public void CollectCaptionText( int a_characterId, StringBuilder a_collection )
	{
		// Appends the text of each pending CaptionPlay command in script order, with no separator
		// between them. Captions whose lookup fails are skipped.
		for( LinkedListNode<BCR_TPS_ScriptCommand> iterator = m_commandList.First; iterator != null; iterator = iterator.Next )
		{
			BCR_TPS_ScriptCommand command = iterator.Value;
			if( command.GetParameter().commandType == BCR_TPS_ScriptCommand.Type.CaptionPlay )
			{
				BCR_TPS_ScriptCommandCaptionPlay captionCommand = command as BCR_TPS_ScriptCommandCaptionPlay;
				string captionText;
				string captionAudioLabel;
				bool bRet = BCR_TPS_UICaption.GetCaptionTextAndAudioId( captionCommand.captionId, captionCommand.player, a_characterId, out captionText, out captionAudioLabel );
				if( !bRet )
				{
					continue;
				}
				a_collection.Append( captionText );
			}
		}
	}
}

/*
 * Defines two holders of integer code constants, one for group deletion outcomes and one for LED
 * states; neither class has any other members.
 */
using System;

namespace DispatcherUI
{
	public sealed class MoniterGroupDeletion
	{
		/// <summary>
		/// Only the not-found code is negative, so a result below zero tells it apart from the
		/// other two deletion codes.
		/// </summary>
		public const Int32 nGroupNotFound   = -1;
		public const Int32 nGroupDeleted    =  0;
		public const Int32 nGroupMarkedDeleted  =  1;

		public MoniterGroupDeletion()
		{
		}
	}

	public sealed class MoniterGroupLedImage
	{
		public const Int32 nLedOff   = 0;
		public const Int32 nLedOn    = 1;
		public const Int32 nLedBlinking   = 2;

		public MoniterGroupLedImage()
		{
		}
	}
}

/*
 * Sort order with no fields, passed as order in AuctionDisplayListRequest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AuctionOrder
{
}

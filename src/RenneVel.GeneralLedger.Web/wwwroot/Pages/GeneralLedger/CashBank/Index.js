// Lists the cash/bank accounts with their ledger balance, filtered by code and names; the buttons open
// the create, deposit, settle, fund and cash out modals, and the reconcile page.
$(function () {
    var $table = $('#cashBankTable');

    function load() {
        var query = '?' + $.param({ code: $('#filterCode').val(), arabicName: $('#filterArabicName').val(), englishName: $('#filterEnglishName').val() });
        gl.api('GET', '/cash-bank' + query).then(function (accounts) {
            var $body = $('<tbody>');
            accounts.forEach(function (c) {
                $body.append($('<tr>').append($('<td>').text(c.code), $('<td>').text(c.arabicName), $('<td>').text(c.englishName),
                    $('<td class="text-end">').text(gl.money(c.balance)),
                    $('<td class="text-nowrap">').append(
                        $('<button type="button" class="btn btn-sm btn-outline-primary me-1 cash-bank-fund">Fund</button>').data('id', c.id),
                        $('<button type="button" class="btn btn-sm btn-outline-secondary me-1 cash-bank-cash-out">Cash out</button>').data('id', c.id),
                        $('<a class="btn btn-sm btn-outline-secondary">Reconcile</a>').attr('href', '/GeneralLedger/CashBank/Reconcile?id=' + c.id))));
            });
            $table.empty().append('<thead><tr><th>Code</th><th>Arabic name</th><th>English name</th><th class="text-end">Balance</th><th></th></tr></thead>', $body);
        }).catch(function (e) { alert(e.message); });
    }

    $('#btnCreateCashBank').on('click', function () { gl.openModal('/GeneralLedger/CashBank/Create'); });
    $('#btnDepositBranch').on('click', function () { gl.openModal('/GeneralLedger/CashBank/Deposit'); });
    $('#btnSettleCard').on('click', function () { gl.openModal('/GeneralLedger/CashBank/Settle'); });
    $table.on('click', '.cash-bank-fund', function () {
        var id = $(this).data('id');
        gl.openModal('/GeneralLedger/CashBank/Fund').then(function () { $('#fundCashBankId').val(id); });
    }).on('click', '.cash-bank-cash-out', function () {
        var id = $(this).data('id');
        gl.openModal('/GeneralLedger/CashBank/CashOut').then(function () { $('#cashOutWalletSelect').data('wallet', id); });
    });
    $('#btnSearch').on('click', load);
    $('#btnClear').on('click', function () { $('.search-filter').val(''); load(); });
    $(document).on('gl:saved', load);
    load();
});

// The chart of accounts as a tree: expand and collapse, filter by code or name, balances rolled up
// from the sub accounts, and add, edit and delete as the user's permissions allow.
$(async function () {
    var types = { 1: 'Asset', 2: 'Liability', 3: 'Equity', 4: 'Revenue', 5: 'Expense' };
    var accounts = [];
    var expanded = {};

    function children(id) {
        return accounts.filter(function (a) { return (a.parentId || null) === id; });
    }

    function total(account) {
        return children(account.id).reduce(function (sum, c) { return sum + total(c); }, account.balance);
    }

    function matches(account, text) {
        return (account.code + ' ' + account.name).toLowerCase().indexOf(text) >= 0
            || children(account.id).some(function (c) { return matches(c, text); });
    }

    function render() {
        var text = $('#filterAccountText').val().toLowerCase();
        var $body = $('#chartOfAccountsBody').empty();
        var shown = 0, hidden = 0;
        (function walk(parentId, depth) {
            children(parentId).forEach(function (a) {
                if (text && !matches(a, text)) {
                    return;
                }
                shown++;
                var subs = children(a.id);
                var open = text || expanded[a.id];
                var $code = $('<td>').css('padding-left', (depth * 1.5 + 0.5) + 'rem')
                    .append(subs.length ? $('<span class="account-tree-toggle">').text(open ? '▾' : '▸').data('id', a.id) : '<span class="account-tree-spacer"></span>')
                    .append(document.createTextNode(a.code));
                var $actions = $('<td class="text-center text-nowrap">');
                if (canCreateAccount) $actions.append($('<a class="account-row-action" title="Add sub account">+</a>').attr('href', '/GeneralLedger/ChartOfAccounts/Create?ParentId=' + a.id));
                if (canEditAccount) $actions.append($('<a class="account-row-action">Edit</a>').attr('href', '/GeneralLedger/ChartOfAccounts/Edit?Id=' + a.id));
                if (canDeleteAccount && !subs.length) $actions.append($('<a href="#" class="account-row-action text-danger account-delete">Delete</a>').data('id', a.id));
                $body.append($('<tr>').toggleClass('text-muted', !a.isActive).append(
                    $code, $('<td>').text(a.name), $('<td>'), $('<td class="text-center">').text(types[a.type] || a.type),
                    $('<td class="text-center">').text(a.nature),
                    $('<td class="text-end">').text(gl.money(total(a))), $('<td class="text-end">').text(subs.length), $actions));
                if (open) {
                    walk(a.id, depth + 1);
                } else {
                    hidden += subs.length;
                }
            });
        })(null, 0);
        $('#accountCount').text(shown);
        $('#hiddenSubAccountCount').text(hidden);
    }

    async function load() {
        var result = await gl.api('GET', '/accounts');
        accounts = result.items;
        render();
        return result;
    }

    $('#chartOfAccountsBody').on('click', '.account-tree-toggle', function () {
        var id = $(this).data('id');
        expanded[id] = !expanded[id];
        render();
    }).on('click', '.account-delete', function (e) {
        e.preventDefault();
        if (confirm('Delete this account?')) {
            gl.api('DELETE', '/accounts/' + $(this).data('id')).then(load).catch(function (err) { alert(err.message); });
        }
    });
    $('#btnExpandAll').on('click', function () { accounts.forEach(function (a) { expanded[a.id] = true; }); render(); });
    $('#btnCollapseAll').on('click', function () { expanded = {}; render(); });
    $('#btnCreateRootAccount').on('click', function () { location.href = '/GeneralLedger/ChartOfAccounts/Create'; });
    $('#filterAccountText').on('input', render);
    var first = await load();
    if (first.chartOfAccountsType) {
        $('.alert-info').first().append(document.createTextNode(' (' + first.chartOfAccountsType + ')'));
    }
});
